/*
 * Static helpers that spawn rotating bullet patterns from a prefab at a start transform. Each
 * pattern keeps its own static angle offset, shared by all callers, which advances by
 * intervalAngle after every call, so repeated calls turn the pattern.
 */
using UnityEngine;

using CommonFramework;


// 弾を生成するクラス。弾のバリエーションはここで全て作成する。
public class BulletFactory {
	private static float s_type1Angle = 0;
	private static float s_type2Angle;
	private static float s_type3Angle;

	public static void CreateBulletType1(GameObject bulletPrefab, Transform startPos, float intervalAngle) {
		// 36 bullets at 0, 10, ..., 350 degrees, each plus the current offset.
		for (int i = 0; i < 360; i += 10) {
			GameObject bulletObj = GameObject.Instantiate(bulletPrefab);
			Vector3 lVecScale = bulletObj.transform.localScale;

			FrameworkDefinition.ResetTransform(bulletObj.transform, startPos);
			// The instantiated scale is saved before ResetTransform and put back after it.
			bulletObj.transform.localScale = lVecScale;
            bulletObj.transform.localRotation = Quaternion.Euler(0, 0, i + s_type1Angle);

			TestBullet bulletCtr = bulletObj.GetComponent<TestBullet>();
			bulletCtr.Shoot();
		}
		s_type1Angle += intervalAngle;
		// Wraps only above 360 and only once per call, e.g. with an interval of 30 the offset goes
		// 330, 360, then 30.
		if(s_type1Angle > 360f) {
			s_type1Angle -= 360f;
		}
	}

	public static void CreateBulletType2(GameObject bulletPrefab, Transform startPos, float intervalAngle) {
		int bulletCount = 8;
		// Integer division puts the 8 bullets 45 degrees apart.
		float angle = (360 / bulletCount);
		for(int i=0;i<bulletCount;i++) {
			GameObject bulletObj = GameObject.Instantiate(bulletPrefab);
			Vector3 lVecScale = bulletObj.transform.localScale;

			FrameworkDefinition.ResetTransform(bulletObj.transform, startPos);
			bulletObj.transform.localRotation = Quaternion.Euler(0, 0, s_type2Angle + angle * i);
			bulletObj.transform.localScale = lVecScale;

            TestBullet bulletCtr = bulletObj.GetComponent<TestBullet>();
			bulletCtr.Shoot();
		}
		s_type2Angle += intervalAngle;
		if(s_type2Angle > 360f) {
			s_type2Angle -= 360f;
		}
	}

	public static void CreateBulletType3(GameObject bulletPrefab, Transform startPos, float intervalAngle) {
		GameObject bulletObj = GameObject.Instantiate(bulletPrefab);

		Vector3 lVecScale = bulletObj.transform.localScale;

		FrameworkDefinition.ResetTransform(bulletObj.transform, startPos);
		bulletObj.transform.localRotation = Quaternion.Euler(0, 0, s_type3Angle);
		bulletObj.transform.localScale = lVecScale;

		TestBullet bulletCtr = bulletObj.GetComponent<TestBullet>();
		bulletCtr.Shoot();

		s_type3Angle += intervalAngle;
		if(s_type3Angle > 360f) {
			s_type3Angle -= 360f;
		}
	}
}
