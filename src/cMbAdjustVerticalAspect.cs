/*
 * At Awake, sets the UIRoot on the same GameObject to Constrained scaling and picks manualHeight
 * from the screen aspect. It uses a 640x1136 reference when the manager reports portrait and
 * 1136x640 otherwise. Nothing changes if no manager is found.
 */
namespace Samurai
{
	/// <summary>
	/// UIRootの scalingStyle=Constrained に対して、最大垂直解像度を640、1136で固定する
	/// UIRootをアタッチしているGameObjectにアタッチしてください。
	/// </summary>
	[UnityEngine.AddComponentMenu("Samurai/Common/Adjust Vertical Aspect")]
	public class cMbAdjustVerticalAspect : aMb
	{
		/// <summary>
		/// UIRootが持つ640*1136が横幅極端に広い端末でも、垂直1136に固定されるように要調整
		/// </summary>
		private void AdjustVerticalAspect(UIRoot uiRoot)
		{
			aMbManager manager = cUtility.GetManager();
			if(manager == null) return;

			if( manager.DisplayMode == cAppDefine.DISPLAY_MODE.PORTRAIT )
			{
				uiRoot.scalingStyle = UIRoot.Scaling.Constrained;
				// 640が1136の設定について
				// 16:9(iphone5),4":(3:4)のどちらかで起動すると、なぜか解像度として扱われてしまうスマートフォンがある為、
				// 明らかに横幅の方が長い解像度だった場合は表示比率を変えない
				float width   = 640f;
				float height  = 1136f;
				float initial = (float)width / (float)height;
				float current = (float)UnityEngine.Screen.width / (float)UnityEngine.Screen.height;
				// Screens narrower than the reference keep its width and grow in height: 1080x2400
				// gives floor(2400 * 640 / 1080) = 1422, while a wider 768x1024 stays at 1136.
				if(initial > current)
				{
					uiRoot.manualHeight = UnityEngine.Mathf.FloorToInt(UnityEngine.Screen.height * width / UnityEngine.Screen.width);
				}
				else
				{
					uiRoot.manualHeight = UnityEngine.Mathf.FloorToInt(height);
				}
			}
			else
			{
				uiRoot.scalingStyle = UIRoot.Scaling.Constrained;
				// 640が1136の設定について
				// 16:9(iphone5),4":(3:4)のどちらかで起動すると、なぜか解像度として扱われてしまうスマートフォンがある為、
				// 明らかに横幅の方が長い解像度だった場合は表示比率を変えない
				float width   = 1136f;
				float height  = 640f;
				float initial = (float)width / (float)height;
				float current = (float)UnityEngine.Screen.width / (float)UnityEngine.Screen.height;
				// Likewise in landscape, 1024x768 gives floor(768 * 1136 / 1024) = 852, and wider
				// screens keep 640.
				if(initial > current)
				{
					uiRoot.manualHeight = UnityEngine.Mathf.FloorToInt(UnityEngine.Screen.height * width / UnityEngine.Screen.width);
				}
				else
				{
					uiRoot.manualHeight = UnityEngine.Mathf.FloorToInt(height);
				}
			}
		}

		public override void Awake()
		{
			AdjustVerticalAspect(GetComponent<UIRoot>());
		}

		public void Update()
		{
		}
	}
}
