using BelriLix;
using strange.extensions.signal.impl;
using UnityEngine;

/// <summary>
/// Global signal hub for fog and radar events. Listeners must subscribe on this singleton instance.
/// </summary>
public class FOWSignal : Singleton<FOWSignal>
{
	/// <summary>
	/// 安全区怪物出现范围
	/// </summary>
	public Signal<int, Transform, float> MonsterVisionSignal = new Signal<int, Transform, float>();
	/// <summary>
	/// 安全区怪物攻击特效范围
	/// </summary>
	public Signal<int, Transform, float> MonsterParticleVisionSignal = new Signal<int, Transform, float>();
	/// <summary>
	/// 刷新战争迷雾
	/// </summary>
	public Signal FogUpdateSignal = new Signal();
	/// <summary>
	/// 刷新有效阵营雷达点
	/// </summary>
	public Signal<CellWar.CampType, CellWar.RenderObject> AddVisibleRaceRoSignal = new Signal<CellWar.CampType, CellWar.RenderObject>();

	/// <summary>
	/// 刷新有效阵营雷达点
	/// </summary>
	public Signal<int, GameObject, CellWar.RenderObject> AddVisibleMonsterRoSignal = new Signal<int, GameObject, CellWar.RenderObject>();

	/// <summary>
	/// 刷新有效阵营雷达点
	/// </summary>
	public Signal<CellWar.CampType, CellWar.RenderObject> AddVisibleFxSignal = new Signal<CellWar.CampType, CellWar.RenderObject>();

	/// <summary>
	/// 刷新有效阵营雷达点
	/// </summary>
	public Signal<CellWar.CampType, Transform> AddVisibleFxTranSignal = new Signal<CellWar.CampType, Transform>();



	/// <summary>
	/// 刷新失效雷达点
	/// </summary>
	public Signal<int> RemoveVisibleRaceRoSignal = new Signal<int>();

	/// <summary>
	/// 刷新失效雷达点
	/// </summary>
	public Signal<int> RemoveVisibleMonsterRoSignal = new Signal<int>();

	/// <summary>
	/// 刷新失效雷达点
	/// </summary>
	public Signal<int> RemoveVisibleFxIdSignal = new Signal<int>();

	/// <summary>
	/// 刷新失效雷达点
	/// </summary>
	public Signal<Transform> RemoveVisibleFxTranSignal = new Signal<Transform>();
}
