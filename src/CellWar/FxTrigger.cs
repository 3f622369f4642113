/*
 * Holds an effect's transform (position, rotation and scale) and mirrors each change to the
 * RenderSystem singleton under the effect's id. Each value is passed through FloatTool with
 * precision 4 before it is stored and sent.
 */
using UnityEngine;

namespace CellWar {
public class FxTrigger : BuffTrigger
{
	protected int m_id;

	/// <summary>
	/// These defaults stay local; RenderSystem only learns a value once its setter runs, and the
	/// getters never contact it.
	/// </summary>
	private UnityEngine.Vector3 m_position = UnityEngine.Vector3.zero;
	private UnityEngine.Quaternion m_roation = UnityEngine.Quaternion.identity;
	private UnityEngine.Vector3 m_localScale = UnityEngine.Vector3.one;

	public int Id
	{
		get { return m_id; }
	}

	public UnityEngine.Vector3 Position
	{
		get { return m_position; }
		set
		{
			m_position = FloatTool.RoundVector3(value, 4);
			BelriLix.Singleton<RenderSystem>.Instance.UpdatePosition(m_id, m_position);
		}
	}

	public UnityEngine.Quaternion Rotation
	{
		get { return m_roation; }
		set
		{
			m_roation = FloatTool.RoundRotation(value, 4);
			BelriLix.Singleton<RenderSystem>.Instance.UpdateRoation(m_id, m_roation);
		}
	}

	public UnityEngine.Vector3 Forward
	{
		// Recomputed from the stored rotation on every read, so an identity rotation gives
		// (0,0,1).
		get { return FloatTool.RoundVector3(Rotation * UnityEngine.Vector3.forward, 4); }
	}

	public UnityEngine.Vector3 Right
	{
		get { return FloatTool.RoundVector3(Rotation * UnityEngine.Vector3.right, 4); }
	}

	public UnityEngine.Vector3 LocalScale
	{
		get { return m_localScale; }
		set
		{
			m_localScale = FloatTool.RoundVector3(value, 4);
			BelriLix.Singleton<RenderSystem>.Instance.UpdateScale(m_id, m_localScale);
		}
	}
}
}
