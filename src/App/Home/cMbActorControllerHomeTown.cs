/*
 * Finds named marker objects inside the home town actor when it wakes, then exposes them as a
 * camera position, a start position and five facility positions held in a fixed array. Callers
 * should read them only after Awake has run, because before that every one of them is null.
 */
namespace Samurai.App.Home
{
	using UnityEngine;

    /// <summary>
    /// ホームの施設
    /// </summary>
    [AddComponentMenu("Samurai/Actor Controller/Home/Town")]
    public class cMbActorControllerHomeTown : aMbActorController
    {
	    /// <summary>
		/// 施設の数
		/// </summary>
		private const int FACILITY_NUM = 5;

		/// <summary>
		/// カメラのポジション
		/// </summary>
        private GameObject m_Camera;
		
		/// <summary>
		/// スタートのポジション
		/// </summary>
        private GameObject m_StartPos;
		
		/// <summary>
		/// 各施設の移動場所
		/// </summary>
		private GameObject[] m_FacilityPos = new GameObject[FACILITY_NUM];

		/// <summary>
		/// 一番手前に映るカメラのポジションを取得します
		/// </summary>
		public GameObject Camera
		{
			get { return m_Camera; }
		}

		/// <summary>
		/// スタートポジションを取得します
		/// </summary>
		public GameObject StartPos
		{
			get { return m_StartPos; }
		}

		/// <summary>
		/// 施設位置を取得します
		/// </summary>
		public GameObject FacilityPos(int index)
		{
			// The index must be 0 to 4, in the order Awake fills the array. Any other value throws
			// IndexOutOfRangeException.
			return m_FacilityPos[index];
		}

	    /// <summary>
	    /// Awakeイベントです。
	    /// </summary>
	    public override void Awake()
	    {
		    base.Awake();

			// アクター内に定義されている位置情報から取得
			m_Camera = CSTransform.SearchObjectFromName(gameObject, "Camera");
			m_StartPos = CSTransform.SearchObjectFromName(gameObject, "StartPos");
			// Slot order is 0 Smith, 1 Pharmacy, 2 Store, 3 Market and 4 Casino. FacilityPos
			// callers depend on this order.
			m_FacilityPos[0] = CSTransform.SearchObjectFromName(gameObject, "Smith");
			m_FacilityPos[1] = CSTransform.SearchObjectFromName(gameObject, "Pharmacy");
			m_FacilityPos[2] = CSTransform.SearchObjectFromName(gameObject, "Store");
			m_FacilityPos[3] = CSTransform.SearchObjectFromName(gameObject, "Market");
			m_FacilityPos[4] = CSTransform.SearchObjectFromName(gameObject, "Casino");
	    }

	    /// <summary>
	    /// Start, Update and FixedUpdate only forward to the base class.
	    /// </summary>
	    public override void Start()
	    {
		    base.Start();

		}

	    public override void Update()
	    {
		    base.Update();
		}

		public override void FixedUpdate()
	    {
		    base.FixedUpdate();
	    }
    }
}
