/*
 * Shows the eight element icons of one row, each either lit in white or dimmed, for the enemies
 * passed in. The inspector mode chooses which enemy property lights an icon: base element,
 * weakness, partial resistance, full block, absorption or reflection. SetEnemyOne only lights
 * icons and never dims them, so results from several enemies combine until Clear dims all eight
 * again. SetEnemy clears the row itself before applying a group.
 */
using UnityEngine;
using Samurai.App.Common;
using Samurai.App.Home;
using Samurai.App.Field;

namespace Samurai.App.Home
{
	[AddComponentMenu("Samurai/UI/QuestSelectEnemyInfoElement")]
	public class cMbHomeUIQuestSelectEnemyInfoElement : aMb
	{
		// Enums.
		public enum eMode
		{
			BaseElement,
			Weak,
			Resist,
			Block,
			Drain,
			Reflect,
		}

		// Fields.
		// Custom inspector
		[SerializeField] protected eMode m_Mode;
		[SerializeField] protected UISprite m_ElementNone;		// 属性なし
		[SerializeField] protected UISprite m_ElementFire;		// 火属性
		[SerializeField] protected UISprite m_ElementWater;		// 水属性
		[SerializeField] protected UISprite m_ElementThunder;	// 雷属性
		[SerializeField] protected UISprite m_ElementWind;		// 風属性
		[SerializeField] protected UISprite m_ElementLight;		// 光属性
		[SerializeField] protected UISprite m_ElementDark;		// 闇属性
		[SerializeField] protected UISprite m_ElementAlmighty;	// 無属性

		// Methods.
		public void SetEnemy(cEnemyData[] enemyGroup)
		{
			// A null group returns before Clear, so the previous markers stay as they were.
			if (enemyGroup == null) return;

			Clear();
			foreach (cEnemyData enemy in enemyGroup)
			{
				SetEnemyOne(enemy);
			}
		}

		public virtual void SetEnemyOne(cEnemyData enemy)
		{
			if (enemy == null) return;
			// Enemies with the Empty ID light nothing.
			if (enemy.ID == eEnemy.Empty) return;

			switch (m_Mode)
			{
			case eMode.BaseElement:
				setEnemyOneBaseElement(enemy);
				break;
			case eMode.Resist:
				setEnemyOneResist(enemy);
				break;
			case eMode.Weak:
				setEnemyOneWeak(enemy);
				break;
			case eMode.Block:
				setEnemyOneBlock(enemy);
				break;
			case eMode.Drain:
				setEnemyOneDrain(enemy);
				break;
			case eMode.Reflect:
				setEnemyOneReflect(enemy);
				break;
			}
		}

		// 情報をセット（EnemyDataの属性値を利用して、主属性）
		private void setEnemyOneBaseElement(cEnemyData enemy)
		{
			setElement(enemy.Element, true);
		}

		// 情報をセット（EnemyDataの属性値を利用して、半減）
		private void setEnemyOneResist(cEnemyData enemy)
		{
			// The loops cast 0 to 7 to eElement, and getUISprite maps these to the eight sprite
			// fields. A value without a sprite is skipped in setElement.
			for (int i = 0; i < 8; ++i)
			{
				eElement element = (eElement)i;
				int value = enemy.getResistElement(element);
				// Only values strictly between 0 and 100 light an icon here. For example, 50
				// lights it, 100 or more belongs to Block, and 0 lights neither.
				if (0 < value && value < 100) setElement(element, true);
			}
		}

		// 情報をセット（EnemyDataの属性値を利用して、弱点）
		private void setEnemyOneWeak(cEnemyData enemy)
		{
			for (int i = 0; i < 8; ++i)
			{
				eElement element = (eElement)i;
				if (enemy.checkWeakElement(element)) setElement(element, true);
			}
		}

		// 情報をセット（EnemyDataの属性値を利用して、無効）
		private void setEnemyOneBlock(cEnemyData enemy)
		{
			for (int i = 0; i < 8; ++i)
			{
				eElement element = (eElement)i;
				// A resistance of 100 or more counts as a full block.
				if (enemy.getResistElement(element) >= 100) setElement(element, true);
			}
		}

		// 情報をセット（EnemyDataの属性値を利用して、吸収）
		private void setEnemyOneDrain(cEnemyData enemy)
		{
			for (int i = 0; i < 8; ++i)
			{
				eElement element = (eElement)i;
				if (0 < enemy.getAbsorptionElement(element)) setElement(element, true);
			}
		}

		// 情報をセット（EnemyDataの属性値を利用して、反射）
		private void setEnemyOneReflect(cEnemyData enemy)
		{
			for (int i = 0; i < 8; ++i)
			{
				eElement element = (eElement)i;
				if (0 < enemy.getReflexElement(element)) setElement(element, true);
			}
		}

		// Privates.
		public virtual void Clear()
		{
			for (int i = 0; i < 8; ++ i) {
				setElement((eElement)i, false);
			}
		}

		private void setElement(eElement element, bool sw)
		{
			UISprite sprite = getUISprite(element);
			if (sprite == null) return;

			// Lit icons are set to white; unlit icons get the dimmed colour returned by
			// Utility.calcHexColorRGBA.
			sprite.color = (sw) ? Color.white : Utility.calcHexColorRGBA(0x303030ffu);
		}

		protected UISprite getUISprite(eElement element)
		{
			UISprite sprite = null;
			switch (element)
			{
			case eElement.None:
				sprite = m_ElementNone;
				break;
			case eElement.Fire:
				sprite = m_ElementFire;
				break;
			case eElement.Water:
				sprite = m_ElementWater;
				break;
			case eElement.Thunder:
				sprite = m_ElementThunder;
				break;
			case eElement.Wind:
				sprite = m_ElementWind;
				break;
			case eElement.Light:
				sprite = m_ElementLight;
				break;
			case eElement.Dark:
				sprite = m_ElementDark;
				break;
			case eElement.Almighty:
				sprite = m_ElementAlmighty;
				break;
			}

			// An element without a matching case returns null.
			return sprite;
		}
	}
}
