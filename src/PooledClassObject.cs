/// <summary>
/// Base of plain class objects kept in a ClassObjPool.
/// </summary>
public abstract class PooledClassObject
{
    /// <summary>
    /// Puts the object back into the pool it came from; set by ClassObjPool.Get.
    /// </summary>
    internal System.Action<PooledClassObject> m_recycle;

    /// <summary>
    /// Called each time the object is taken from the pool.
    /// </summary>
    public virtual void OnInit()
    {
    }

    /// <summary>
    /// Called each time the object goes back to the pool.
    /// </summary>
    public virtual void OnRelease()
    {
    }

    /// <summary>
    /// Runs OnRelease and returns the object to its pool. A second Release before the next Get
    /// does not put it in twice.
    /// </summary>
    public void Release()
    {
        OnRelease();
        var recycle = m_recycle;
        m_recycle = null;
        if (recycle != null)
            recycle(this);
    }
}
