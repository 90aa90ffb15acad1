using UnityEngine;
using PathologicalGames;
	
/// <summary>
/// Singleton wrapper around PathologicalGames pools. Every method defaults to the pool named
/// "Default".
/// </summary>
public class MyPoolManager : MonoSingleton<MyPoolManager> 
{
    //初始化的时候防止销毁
	public override void Init()
	{
		base.Init();
		// Init only runs for a singleton the getter creates, so an instance placed in the scene is
		// not marked here.
		DontDestroyOnLoad(this);
	}
	
	/// <summary>
    /// 添加物体到物体池，系统容器中
	/// </summary>
    /// <param name="transform">添加的预设</param>
    /// <param name="poolName">物体池名称(相当于Unity中的层级命名)</param>
	public void AddToPool(Transform transform, string poolName = "Default")
	{
		// Each call adds a prefab pool that preloads 5 copies and keeps up to 10 despawned copies,
		// culling extras every 1 s. limitInstances is false, so limitAmount and limitFIFO do not
		// cap live copies.
		SpawnPool pool = null;
        //若不存在此池则创建池，池是键值对的集合
        if (!PoolManager.Pools.TryGetValue(poolName, out pool))
        {
            // An existing pool with this name is reused, and each call adds one more prefab to it.
            pool = PoolManager.Pools.Create(poolName);
        }
        //设置当前设计层的位置旋转属性
        pool.group.parent = this.transform;
        pool.group.localPosition = new Vector3(1.5f, 0, 0);
        pool.group.localRotation = Quaternion.identity;
        //标准一个池对象
	    PrefabPool prefabPool = new PrefabPool(transform);
    	//以下是官方文档的翻译及理解
    	//=========================================
    	
    	//	The amount to preload when the pool is created .
    	// 	池被创建时预载池的总值
    	prefabPool.preloadAmount = 5;
    	
    	//	Destroy any despawned instances over the cullAbove amount.
    	//  销毁对象在不被重复利用时 
    	prefabPool.cullDespawned = true;
    	
    	//	The number of unused spawnedInstances to retain in the pool.
    	//  保持在内存中的没有被重复利用的对象
    	prefabPool.cullAbove = 10;
    	
    	//	The time, in seconds, between culling.
    	//  销毁对象的时间单位是秒 就是在1秒后销毁
    	prefabPool.cullDelay = 1;
    	
    	//	If true a limit to prevent infinite growth.
    	//  是否限制内存中保存的对象的个数
    	prefabPool.limitInstances = false;
    	
    	//	The number of alllowed spawnedInctances.
    	//  限制的对象的个数
    	prefabPool.limitAmount = 5;
    	
    	//	Removes the oldest spawned instances beyond the limit.
    	//  超过限制的删除方法从最早生成的开始删除
    	prefabPool.limitFIFO = true;
    	
    	//=========================================
    	
    	//创建池
    	pool.CreatePrefabPool(prefabPool);
	}
	
	/// <summary>
	/// 移除物体池中的物体，回收机制
	/// </summary>
    /// <param name="trans">脚本对象</param>
	/// <param name="poolName">池名称</param>
	public void Despawn(Transform trans, string poolName = "Default")
	{
        SpawnPool pool = null;
        //若该池没有则返回
        if (!PoolManager.Pools.TryGetValue(poolName, out pool))
        {
            // With no such pool, an error is logged and the transform stays spawned.
            Debug.LogError("pool cannt find");
            return;
        }
		//若该池有物体则移除它到系统池
		pool.Despawn(trans);
	}
	
	/// <summary>
	/// 从池中找到物体并生成
	/// </summary>
	/// <param name="name">名称</param>
	/// <param name="poolName">池名称</param>
    public Transform Spawn(string name, string poolName = "Default")
	{
        SpawnPool pool = null;
        //若该池不存在则返回
        if (!PoolManager.Pools.TryGetValue(poolName, out pool))
        {
            // Returns null when the pool is missing. The name must match a prefab added through
            // AddToPool.
            Debug.LogError("pool cannt find");
            return null;
        }
		//若在池中则将其生成对象
		return pool.Spawn(name);
	}
}
