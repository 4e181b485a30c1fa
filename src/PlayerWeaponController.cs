/*
 * Groups the FireControllers of one weapon type. The player starts every group with the selected
 * type, and a group fires only when that type equals its own. Init collects and prepares the fire
 * controllers and must run before StartFire or StopFire.
 */
using System.Linq;
using UnityEngine;

public class PlayerWeaponController : MonoBehaviour {

	[SerializeField]
	protected E_WEAPON_TYPE m_weaponType;

	[SerializeField]
	protected FireController[] m_fireControllerList;

	public void Init() {
        // Re-collects every child fire controller, including inactive ones, and initialises each.
        m_fireControllerList = GetComponentsInChildren<FireController>(true);
        m_fireControllerList.ToList().ForEach( e=> e.Init() );


        if (m_fireControllerList != null && m_fireControllerList.Length > 0 && m_fireControllerList[0] != null) {

            // Only the first fire controller gets the sound listener, so the shot sound follows
            // that controller's fire start alone.
            m_fireControllerList[0].onFireStartListener = () => {

                if (CommonFramework.DontDestroyGameObjectSingleton<SoundManager>.Instance != null) {

                    if(m_weaponType == E_WEAPON_TYPE.WEAPON_TYPE_SS) {
                        CommonFramework.DontDestroyGameObjectSingleton<SoundManager>.Instance.PlaySFX(E_SOUND_NAME.SFX_Player_WeaponSS);
                    } else {
                        CommonFramework.DontDestroyGameObjectSingleton<SoundManager>.Instance.PlaySFX(E_SOUND_NAME.SFX_Player_Weapon);
                    }
                }
            
            };
            
        }


        


    }


	public void StartFire(E_WEAPON_TYPE weaponType) {
		// The match result sets enabled and is passed to every fire controller. For example, a
		// group of type A started with type B disables itself and stops firing.
		enabled = m_weaponType == weaponType;
		
		for (int i = 0; i < m_fireControllerList.Length; i++)
		{
			m_fireControllerList[i].SetFireOnPlayer(enabled);
		}
	}

	public void StopFire() {
		for (int i = 0; i < m_fireControllerList.Length; i++)
		{
			m_fireControllerList[i].SetFireOnPlayer(false);
		}
	}
}
