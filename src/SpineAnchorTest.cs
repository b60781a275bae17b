/*
 * Pins a UI Image to a named bone of the SkeletonGraphic on the same GameObject. Start loops the
 * named animation on track 1 and looks up the bone. LateUpdate runs after the skeleton has updated
 * for the frame and copies the bone's world position, rotation and scale onto the image, using the
 * configured factors and offset. It also applies changes to mTimeScale made at runtime.
 */
using UnityEngine;
using Spine.Unity;
using UnityEngine.UI;

public class SpineAnchorTest : MonoBehaviour
{
	public Image mSprite;					        // 挂接的 Sprite 物体

	public string mSpineNmae = string.Empty;		// 在TimeLine的角色名字
	public string mAnchorName = string.Empty;		// 要获取的点名字
	public float mRotAngle;							// 宝箱图片转角 可代替动画中SetAttachment 函数
	public float mTimeScale = 1.0f;					// 动画缩放
	public float mScaleX = 1.0f;					// X 偏移量
	public float mScaleY = 1.0f;					// Y 偏移量
	public float mScaleSize = 1.0f;					// 大小偏移量
	public Vector3 mOffset = Vector3.zero;			// 整体偏移量

	private SkeletonGraphic mSpine;                 // Spine 对象
	private Spine.Bone	mBone;						// 骨骼点

	/// <summary>
	/// Holds the last time scale applied, so LateUpdate writes TimeScale only when mTimeScale has
	/// changed.
	/// </summary>
	private float temp_timescale = 1f;

	void Awake()
	{

	}

	// Use this for initialization
	void Start()
	{
		// 设置动作
		mSpine = this.gameObject.GetComponent<SkeletonGraphic>();
		// If mAnchorName matches no bone, FindBone yields null and LateUpdate leaves the image
		// untouched.
		mSpine.AnimationState.SetAnimation(1, mSpineNmae, true);
		mBone = mSpine.Skeleton.FindBone(mAnchorName);
		
		//改变速度 ：TimeScale
		mSpine.AnimationState.TimeScale = mTimeScale;
		temp_timescale = mTimeScale;

		Debug.Log("mBone is null ?" + (mBone == null));
		string boneStr = string.Empty;
		// Logs every bone name, one per line, to help pick a valid mAnchorName.
		foreach (Spine.Bone bone in mSpine.Skeleton.Bones)
		{
			boneStr += bone.Data.Name + "\n";
		}
		Debug.Log(boneStr);
	}

	// Update is called once per frame
	void LateUpdate()
	{
		if (mBone != null)
		{
			// For example, WorldX 50, WorldY 20, mScaleX 2, mScaleY 1 and mOffset (0,10,0) give an
			// anchored position of (100,30,0).
			mSprite.rectTransform.anchoredPosition3D = new Vector3( mBone.WorldX * mScaleX , mBone.WorldY * mScaleY, 0f) + mOffset;
			mSprite.rectTransform.transform.localEulerAngles = new Vector3(0f, 0f, mBone.Rotation + mRotAngle);
			mSprite.rectTransform.localScale = new Vector3(mBone.ScaleX, mBone.scaleY, 1f) * mScaleSize;
		}

		if(temp_timescale != mTimeScale)
        {
			mSpine.AnimationState.TimeScale = mTimeScale;
			temp_timescale = mTimeScale;
		}
	}
}
