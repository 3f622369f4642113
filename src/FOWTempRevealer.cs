using UnityEngine;

/// <summary>
/// Revealer whose state is driven by a countdown in milliseconds.
/// </summary>
public class FOWTempRevealer : FOWRevealer
{
	public static FOWTempRevealer Get()
	{
		return ClassObjPool<FOWTempRevealer>.Get();
	}

	/// <summary>
	/// 剩余时间
	/// </summary>
	protected int m_leftMS;

	public override void OnInit()
	{
		base.OnInit();
		this.m_leftMS = 0;
	}

	public override void OnRelease()
	{
		base.OnRelease();
	}

	public void InitInfo(Vector3 position, float radius, int leftMS)
	{
		this.m_position = position;
		this.m_radius = radius;
		this.m_leftMS = leftMS;
	}

	public override void Update(int deltaMS)
	{
		// Example: leftMS 500 and two 300 ms ticks leave -100, and IsValid then becomes false.
		this.m_leftMS -= deltaMS;
		this.m_isValid = (m_leftMS > 0);
	}
}
