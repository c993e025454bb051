using UnityEngine;

namespace Voxel_World_Gen {
	[System.Serializable]
	public class LightData : ITypeIndexData {
		/// <summary>
		/// Registers this light at a world position and records it in the saved data of the chunk
		/// that contains that position.
		/// </summary>
		public void Create(Vector3 pos) {
			// the dictionary this is stored in
			var lightsByPos = PlayerController.current.lightOBJByPos;
			// if for some reason there is not an object that matches add one
			lightsByPos.TryAdd(pos, null);
			// add it to the serialized data
			World.current.chunkByPos[ChunkInfo.chunkPosByGlobalPos(pos)].
				TIDs.Add(new TypeIndexData(GetType().Name, ChunkInfo.indexByLocalPos(pos - ChunkInfo.chunkPosByGlobalPos(pos)), JsonUtility.ToJson(this), this));
		}

		public void Destroyed(Vector3 pos, ref TypeIndexData TID) {
		}
	}
}
