/*
 * Generic base that gives each MonoBehaviour subclass one shared instance, found in the scene or
 * created on first access.
 */
using UnityEngine;

//MonoBehaviour单例类  抽象类
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    static T m_Instance;

    protected MonoSingleton() { }

    public static T instance
    {
        get
        {
            //如果是空则新建一个对象加上对应的脚本然后为这个对象动态重命名并且防止场景转换时销毁
            if (m_Instance == null)
            {
                // Init runs only for an instance created here, not for one found in the scene or
                // registered by Awake.
                m_Instance = FindObjectOfType(typeof(T)) as T;
                if (m_Instance == null)
                {
                    m_Instance = new GameObject("Singleton of " + typeof(T).ToString(), typeof(T)).GetComponent<T>();
                    m_Instance.Init();
                    DontDestroyOnLoad(m_Instance);
                }
            }
            return m_Instance;
        }
    }

    void Awake()
    {
        // The first component to wake claims the slot; later ones leave it unchanged.
        if(m_Instance == null)
        {
            m_Instance = this as T;
        }
    }

    //新建单例对象时调用
    public virtual void Init()
    {

    }

    //当程序退出时销毁对象为空
    void OnApplicationQuit()
    {
        m_Instance = null;
    }
}
