using UnityEngine;

namespace Samurai.App.PVP
{
	/// <summary>
	/// プレハブ制御クラス:pvpモード選択の背景.
	/// </summary>
	public class cMbPrefabControllerPVPUIPvPBackGround : cMbPrefabControllerPvPBase
	{
		[SerializeField]
		private UIWidget m_NormalBg;
		[SerializeField]
		private GameObject m_SelectSamuraiBg;

		/// <summary>
		/// Normalの背景.
		/// </summary>
		/// <value>The normal background object.</value>
		public GameObject NormalBgObject
		{
			get { return m_NormalBg.gameObject; }
		}

		/// <summary>
		/// SelectSamuraiの背景.
		/// </summary>
		/// <value>The select samurai object.</value>
		public GameObject SelectSamuraiBgObject
		{
			get { return m_SelectSamuraiBg; }
		}

		/// <summary>
		/// Awake.
		/// </summary>
		public override void Awake()
		{
			base.Awake();
			// The select-samurai background starts hidden.
			CSTransform.SetSafeActive(this.SelectSamuraiBgObject, false);
		}

		/// <summary>
		/// メインの背景色.
		/// </summary>
		/// <param name="color">Color.</param>
		public void SetBackGroundColorMain(Color color)
		{
			// All four channels are copied, alpha included.
			m_NormalBg.color = new Color(color.r, color.g, color.b, color.a);
		}

		/// <summary>
		/// SelectSamuraiの子オブジェクトを追加.
		/// </summary>
		/// <param name="child">追加するゲームオブジェクト.</param>
		public void AddSelectSamuraiBgObject(GameObject child)
		{
			// Only the local position is reset after reparenting.
			child.transform.parent = this.SelectSamuraiBgObject.transform;
			child.transform.localPosition = Vector3.zero;
		}
	}
}
