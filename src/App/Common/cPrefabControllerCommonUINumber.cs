/*
 * Draws an integer with sprite digits, optionally followed by a plus or cross sprite, using up to
 * ten preallocated sprite slots under an Offset object. SetValue writes digits from the least
 * significant upward, each new slot placed further left, hides unused slots, then shifts the
 * Offset according to the alignment. Awake finds the slots either through an indexer component or
 * by fixed child paths.
 */
using UnityEngine;
using System;

namespace Samurai.App.Common
{
	/// <summary>
	/// スプライトでUIの数字を作る
	/// </summary>
	public class cPrefabControllerCommonUINumber : aPrefabController
	{
		public enum eOption
		{
			None,
			Plus,		// ＋数値
			Cross,		// ×数値
		};

		/// <summary>
		/// 整列状態
		/// </summary>
		public enum eAlign
		{
			Right,		// 右表示
			Left,		// 左表示
			Center,		// 中央
		}

		protected struct sNumber
		{
			public GameObject Object;
			public UISprite Sprite;
		};

		/// <summary>
		/// Used both as the number of sprite slots and as the base 10 for splitting digits.
		/// </summary>
		protected const int ColumnMax = 10;
		protected GameObject m_Offset;
		protected eAlign m_Align;
		protected sNumber[] m_Number = new sNumber[ColumnMax];

		private const float CHARACTER_SCALE_W = 1.0f;
		private const float CHARACTER_SPACING = 0.8f;

		/// <summary>
		/// Index into m_No past the ten digit sprites.
		/// </summary>
		private const int NumberPlus = 10;		// "no_plus" の添字
		private const int NumberCross = 11;		// "no_cross" の添字

		public cPrefabControllerCommonUINumber(aSceneController parentScene)
			: base(parentScene)
		{
			m_Align = eAlign.Right;
		}

		private static string[] m_No = new string[]
		{ "no_bt0", "no_bt1", "no_bt2", "no_bt3", "no_bt4", "no_bt5", "no_bt6", "no_bt7", "no_bt8", "no_bt9", "no_plus", "no_cross" };

		/// <summary>
		/// Start前に呼ばれます
		/// </summary>
		public override void Awake()
		{
			Samurai.UI.cMbUIControlIndexer indexer = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			if (indexer != null)
			{
				m_Offset = indexer.getGameObject("Offset");
				for (int i = 0; i < ColumnMax; ++i)
				{
					GameObject go = indexer.getGameObject("Number0" + i);
					m_Number[i].Object = go;
					m_Number[i].Sprite = go.GetComponent<UISprite>();
				}
			}
			else
			{
				// オブジェクトへアクセス
				m_Offset = SearchObjectFromName("UINumber/Offset");
				for (int i = 0; i < ColumnMax; ++i)
				{
					GameObject go = SearchObjectFromName("UINumber/Offset/Number0" + i);
					m_Number[i].Object = go;
					m_Number[i].Sprite = go.GetComponent<UISprite>();
				}
			}

			ShowInit();
		}

		/// <summary>
		/// 最初のUpdate直前に呼ばれます
		/// </summary>
		public override void Start()
		{
			InitializeEnd();
		}

		/// <summary>
		/// 毎フレーム呼ばれます
		/// </summary>
		public override void Update()
		{
			if (!IsInitialize)
			{
				return;
			}

			if (IsPlaying)
			{
				return;
			}
		}

		/// <summary>
		///  値のセット
		/// </summary>
		/// <param name="value"></param>
		/// <param name="opt"></param>
		public virtual void SetValue(int value, eOption opt = eOption.None, float scale = 1.0f)
		{
			int index = 0;
			float offset = 0.0f;

			// The sign is dropped, so -42 draws as 42.
			value = Mathf.Abs(value);

			// Each pass peels off the lowest digit: 305 fills slot 0 with 5, slot 1 with 0 and
			// slot 2 with 3. Value 0 still draws a single "0" because the loop runs once before
			// the break.
			while (index < ColumnMax)
			{
				int num = value % ColumnMax;
				value /= ColumnMax;

				offset = SetNumber(index, num, offset, scale);
				++index;

				if (value == 0)
					break;
			}

			if (index == 0)
			{
				index = 1;
			}

			// The sign is appended only if a slot is free, so a ten-digit value shows no plus or
			// cross. Since slots advance leftward, the sign appears to the left of the highest
			// digit.
			if (opt == eOption.Plus && index < ColumnMax)
			{	// ＋を後に
				offset = SetNumber(index, NumberPlus, offset, scale);
				++index;
			}
			else if (opt == eOption.Cross && index < ColumnMax)
			{	// ×を後に
				offset = SetNumber(index, NumberCross, offset, scale);
				++index;
			}

			for (; index < ColumnMax; ++index)
			{
				CSTransform.SetSafeActive(m_Number[index].Object, false);
			}

			// Right keeps the ones digit at x = 0; Left shifts the Offset by the full advance and
			// Center by half. Three digits 20 wide at scale 1 advance 48, so Left moves by 48 and
			// Center by 24.
			if (m_Align == eAlign.Right)
				m_Offset.transform.localPosition = Vector3.zero;

			else if (m_Align == eAlign.Center)
				m_Offset.transform.localPosition = new Vector3(offset * 0.5f, 0.0f, 0.0f);

			else
				m_Offset.transform.localPosition = new Vector3(offset, 0.0f, 0.0f);
		}

		/// <summary>
		/// The set number.
		/// </summary>
		/// <returns>The set number.</returns>
		/// <param name="index">Index.</param>
		/// <param name="num">Number.</param>
		/// <param name="offset">Offset.</param>
		/// <param name="scale">Scale.</param>
		private float SetNumber(int index, int num, float offset, float scale)
		{
			CSTransform.SetSafeActive(m_Number[index].Object, true);

			UISprite sprite = m_Number[index].Sprite;
			sprite.spriteName = m_No[(int)num];

			UISpriteData data = sprite.GetAtlasSprite();
			UIRect rect = sprite.GetComponent<UIRect>();

			rect.SetRect(0f, 0f, (data.width * scale * CHARACTER_SCALE_W), (data.height * scale));
			// Placed at -offset so each later digit sits left of the previous one.
			rect.transform.localPosition = new Vector3(-offset, 0f, 0f);

			// The advance is 80% of the scaled width, so neighbouring glyphs overlap: a 20-wide
			// digit at scale 1 advances 16.
			return offset + (data.width * scale * CHARACTER_SCALE_W) * CHARACTER_SPACING;
		}
		
		/// <summary>
		///  整列状態の適用
		/// </summary>
		/// <value>The align.</value>
		public eAlign Align
		{
			get { return m_Align; }
			set { m_Align = value; }
		}


		/// <summary>
		/// 数値から数値用スプライト名を取得
		/// </summary>
		/// <param name="num"></param>
		/// <returns></returns>
		public static string GetNumberName(int num)
		{
			// Valid for 0 to 11: the digits 0 to 9, then plus and cross.
			return m_No[num];
		}


		/// <summary>
		///  アルファ値の設定
		/// </summary>
		/// <param name="alpha"></param>
		public void setAlpha(float alpha)
		{
			UIWidget widget = m_Offset.GetComponent<UIWidget>();
			// Has no effect if Offset carries no UIWidget.
			if (widget != null) widget.alpha = alpha;
		}
	}
}
