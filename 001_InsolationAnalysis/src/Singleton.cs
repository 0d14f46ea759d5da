/*
 * Lazily creates and caches one instance per type argument, with double-checked locking so
 * concurrent first calls construct only one instance.
 */
namespace InsolationAnalysis
{
    using System;

    internal class Singleton<T> where T: class, new()
    {
        private static T s_m_Instance = default(T);
        private static object s_m_lockObj = new object();

        public static T GetInstance()
        {
            if (s_m_Instance == null)
            {
                lock (s_m_lockObj)
                {
                    if (s_m_Instance == null)
                    {
                        s_m_Instance = Activator.CreateInstance<T>();
                    }
                }
            }
            return s_m_Instance;
        }
    }
}
