using System.Collections.Generic;

/// <summary>
/// A pool of T per type: Get reuses a released instance or makes a new one.
/// </summary>
public static class ClassObjPool<T> where T : PooledClassObject, new()
{
    private static readonly Stack<T> m_pool = new Stack<T>();
    private static readonly System.Action<PooledClassObject> m_recycle = obj => m_pool.Push((T)obj);

    public static T Get()
    {
        T obj = m_pool.Count > 0 ? m_pool.Pop() : new T();
        obj.m_recycle = m_recycle;
        obj.OnInit();
        return obj;
    }
}
