using UnityEngine;

/// <summary>
/// 迷雾揭示者（视野拥有者）
/// </summary>
public class FOWRevealer : PooledClassObject, IFOWRevealer
{
	public static FOWRevealer Get()
	{
		return ClassObjPool<FOWRevealer>.Get();
	}

	protected bool m_isValid;

	/// <summary>
	/// 揭示者的位置。
	/// </summary>
	protected Vector3 m_position;

	/// <summary>
	/// 揭示者的半径。视野图会揭示出一个圆，圆心是Position，半径是Radius
	/// </summary>
	protected float m_radius;

	/// <summary>
	/// Resets state when an instance is taken from the pool, so no earlier user's circle leaks
	/// through.
	/// </summary>
	public override void OnInit()
	{
		this.m_position = Vector3.zero;
		this.m_radius = 0;
		this.m_isValid = false;
	}

	/// <summary>
	/// Only validity is cleared here. Position and radius keep their old values until OnInit runs
	/// again.
	/// </summary>
	public override void OnRelease()
	{
		this.m_isValid = false;
	}

	/// <summary>
	/// 揭示者的位置。
	/// </summary>
	public virtual Vector3 GetPosition()
	{
		return m_position;
	}

	/// <summary>
	/// 揭示者的半径。视野图会揭示出一个圆，圆心是Position，半径是Radius
	/// </summary>
	public virtual float GetRadius()
	{
		return m_radius;
	}

	/// <summary>
	/// 是否还有效
	/// </summary>
	public bool IsValid()
	{
		return m_isValid;
	}

	/// <summary>
	/// 每帧刷新
	/// </summary>
	public virtual void Update(int deltaMS)
	{
	}
}
