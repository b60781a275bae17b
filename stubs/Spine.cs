// Stand-in for the Spine runtime (Spine, Spine.Unity): a renderer, so it draws nothing. A SkeletonGraphic holds
// the bones that it was given (member "bones" in a prefab: "name x y rotation scaleX scaleY;..."), and its
// AnimationState keeps its time scale.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Spine
{
    public class BoneData
    {
        public string Name { get; internal set; }
    }

    public class Bone
    {
        public BoneData Data { get; internal set; }
        public float WorldX { get; set; }
        public float WorldY { get; set; }
        public float Rotation { get; set; }
        public float ScaleX { get; set; }
        public float scaleY;
    }

    public class Skeleton
    {
        public List<Bone> Bones { get; } = new List<Bone>();
        public Bone FindBone(string boneName) { return Bones.FirstOrDefault(b => b.Data.Name == boneName); }
    }

    public class AnimationState
    {
        public float TimeScale { get; set; } = 1;
        public void SetAnimation(int trackIndex, string animationName, bool loop) { }
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : UnityEngine.UI.Graphic
    {
        [UnityEngine.SerializeField] string m_Bones = string.Empty;
        Skeleton skeleton;

        public AnimationState AnimationState { get; } = new AnimationState();

        public string bones { get { return m_Bones; } set { m_Bones = value; skeleton = null; } }

        public Skeleton Skeleton
        {
            get
            {
                if (skeleton != null) return skeleton;
                skeleton = new Skeleton();
                foreach (string bone in m_Bones.Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] f = bone.Trim().Split(' ');
                    float[] n = f.Skip(1).Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
                    skeleton.Bones.Add(new Bone { Data = new BoneData { Name = f[0] }, WorldX = n[0], WorldY = n[1], Rotation = n[2], ScaleX = n[3], scaleY = n[4] });
                }
                return skeleton;
            }
        }
    }
}
