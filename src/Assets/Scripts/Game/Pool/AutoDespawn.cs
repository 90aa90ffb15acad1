using UnityEngine;
	
public class AutoDespawn : MonoBehaviour {
	//失效时间
	private float destroyTime;
	//已存在时间
	private float spawnTime;
	
    /// <summary>
    /// Duration is in seconds. A value of zero or less despawns on the first Update.
    /// </summary>
    public void InitDuration(float duration)
    {
        destroyTime = duration;
        
    }

	// Update is called once per frame
	void Update () {
		spawnTime += Time.deltaTime;
		//如果时间到，移除加载自身脚本
		if(spawnTime >= destroyTime)
		{
			// Removing the component first stops further Updates. The transform then goes back to
			// the "Default" pool.
			Destroy(GetComponent<AutoDespawn>());
            MonoSingleton<MyPoolManager>.instance.Despawn(this.transform);
		}
	}
}
