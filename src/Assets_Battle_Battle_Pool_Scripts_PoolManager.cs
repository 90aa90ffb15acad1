using UnityEngine;

namespace PathologicalGames {
	/// <summary>
	/// A central class used to create SpawnPools
	/// </summary>
	public static class PoolManager
	{
		/// <summary>
		/// A dictionary of the active spawnPools in the scene
		/// </summary>
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	
	}

}
