/*
 * Icon for a weapon. Assigning weapon starts an unawaited thumbnail load, while Create runs the
 * same load and waits for it. A null weapon shows the thumbnail of the eWeapon.None data;
 * OnDestroy releases the loaded atlas.
 */
namespace Samurai.App.Common
{
	using System.Collections;
	using Samurai.UI;

	public class cPrefabControllerCommonUIItemIconWeapon : aPrefabControllerCommonUIItemIcon
	{
		//! 武器データ
		private cWeapon m_weapon;

		public cPrefabControllerCommonUIItemIconWeapon(aSceneController parentScene) : base(parentScene) { }

		public cWeapon weapon
		{
			get { return m_weapon; }
			set
			{
				m_weapon = value;

				// The two checks are exclusive, so exactly one load starts per assignment.
				if (m_weapon == null)
				{
					cGameParamManager pm = cGameManager.GetInstance().ParamManager;
					cGameManager.StartCoroutine(loadThumbAtlas(pm.getWeaponData(eWeapon.None)));
				}

				if (m_weapon != null)
				{
					cGameManager.StartCoroutine(loadThumbAtlas(m_weapon.Data));
				}
			}
		}

		public IEnumerator Create(cWeapon weapon)
		{
			m_weapon = weapon;

			if (m_weapon == null)
			{
				cGameParamManager pm = cGameManager.GetInstance().ParamManager;
				// Create waits for the load, so a caller that yields on it gets a ready thumbnail;
				// the property setter does not.
				yield return cGameManager.StartCoroutine(loadThumbAtlas(pm.getWeaponData(eWeapon.None)));
			}

			if (m_weapon != null)
			{
				yield return cGameManager.StartCoroutine(loadThumbAtlas(m_weapon.Data));
			}
		}


		public override void Awake()
		{
			base.Awake();

			ShowInit();
		}

		public override void OnDestroy()
		{
			releaseThumbAtlas();
		}
	}
}
