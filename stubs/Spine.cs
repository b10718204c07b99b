// Stand-in for the Spine runtime for Unity: the SkeletonAnimation component and its data asset,
// holding state only; nothing is animated or drawn.
public class SkeletonDataAsset : UnityEngine.Object { }

public class SkeletonAnimation : UnityEngine.MonoBehaviour
{
	public SkeletonDataAsset skeletonDataAsset;
	public string AnimationName;
	public bool loop;
	public float timeScale = 1;
	public Spine.Skeleton skeleton = new Spine.Skeleton();

	// Nothing to rebuild in the stand-in.
	public void Reset() { }
}

namespace Spine
{
	public class Skeleton
	{
		public float R = 1, G = 1, B = 1;
	}
}
