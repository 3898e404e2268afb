using UnityEngine;

namespace tk2dRuntime
{
	/// <summary>
	/// Interface for Sprite Collection placement using the standard forcebuild procedure
	/// </summary>
	public interface ISpriteCollectionForceBuild {
		/// <summary>
		/// Whether this Tilemap uses the supplied <see cref="tk2dSpriteCollectionData"/>.
		/// </summary>
		bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection);
		
		/// <summary>
		/// Request that this tilemap is rebuilt.
		/// </summary>
		void ForceBuild();
	}
}
