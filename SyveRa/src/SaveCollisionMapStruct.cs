/*
 * Serializable wrapper holding a list of collision maps to save.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SyveRa
{
    [System.Serializable]
	public struct SaveCollisionMapStruct
	{
		public List<CollisionMapStruct> MapList;
	}	
}
