/*
 * Lazily creates one shared T through its parameterless constructor on first GetInst.
 */
using System;

public class SingletonObject<T>
{
    static private T m_Singleton;
    static public T GetInst()
    {
        if (m_Singleton == null)
        {
            m_Singleton = Activator.CreateInstance<T>();
        }

        return m_Singleton;
    }
}
