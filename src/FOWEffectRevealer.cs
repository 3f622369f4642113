/*
 * A pooled fog-of-war revealer that follows an effect's Transform. It reveals a circle of fixed
 * radius at the transform's position for as long as the GameObject is active.
 */
using System.Collections.Generic;
using UnityEngine;

public class FOWEffectRevealer : FOWRevealer
{
	public static FOWEffectRevealer Get()
	{
		return ClassObjPool<FOWEffectRevealer>.Get();
	}

	/// <summary>
	/// Ids of initialized revealers: InitInfo adds an id and OnRelease removes it, so releasing one
	/// of two revealers that share an id removes the id for both.
	/// </summary>
	protected static HashSet<int> m_allEffect = new HashSet<int>();

	public static bool Contains(int charaID)
	{
		return m_allEffect.Contains(charaID);
	}

	/// <summary>
	/// 实体ID
	/// </summary>
	protected int m_effectID;

	/// <summary>
	/// 实体的Transform，可能会变化
	/// </summary>
	protected Transform m_tran;

	/// <summary>
	/// 迷雾视野半径
	/// </summary>
	protected float m_getRadius;

	public override void OnInit()
	{
		base.OnInit();
		this.m_effectID = 0;
	}

	public override void OnRelease()
	{
		m_allEffect.Remove(this.m_effectID);
		base.OnRelease();
	}

	/// <summary>
	/// 初始化迷雾揭示者信息
	/// </summary>
	public void InitInfo(int fxID, Transform tran, float radius)
	{
		this.m_effectID = fxID;
		this.m_tran = tran;
		this.m_getRadius = radius;
		m_allEffect.Add(this.m_effectID);
		// Runs one update right away so position and validity are set before the first tick.
		this.Update(0);
	}

	public override void Update(int deltaMS)
	{
		Vector3 pos;
		if (!CheckIsValid(this.m_effectID, this.m_tran, out pos))
		{
			this.m_isValid = false;
		}
		else
		{
			this.m_position = pos;
			this.m_radius = m_getRadius;
			this.m_isValid = true;
		}
	}

	public static bool CheckIsValid(int charaID, Transform tran)
	{
		Vector3 pos;
		return CheckIsValid(charaID, tran, out pos);
	}

	/// <summary>
	/// charaID is not read, and position stays zero when the object is inactive.
	/// </summary>
	public static bool CheckIsValid(int charaID, Transform tran, out Vector3 position)
	{
		position = Vector3.zero;
		if (tran.gameObject.activeSelf)
		{
			position = tran.position;
			return true;
		}
		return false;
	}
}
