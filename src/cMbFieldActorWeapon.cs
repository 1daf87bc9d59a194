/*
 * Mounts a weapon model on an enemy actor's hand bone. Attach chooses the path by weapon type:
 * bows go to the left hand through AttachBowTo, and the listed other types go to the right hand
 * through AttachTo. Both paths reset the weapon's dummy node, reparent it under the hand dummy and
 * register its renderers with the actor's settings. The matching entries are then removed from the
 * weapon's own list. Both the actor's and the weapon's animators are rebound afterward. Start
 * hides renderers whose names carry the prefix "Hdn_".
 */
using UnityEngine;

namespace Samurai
{
	namespace App
	{
		namespace Field
		{ 
			public class cMbFieldActorWeapon : aMbActorController
			{
				const string L_BUKI_DUMMY = "L_Buki_Dummy";
				const string R_BUKI_DUMMY = "R_Buki_Dummy";
				const string L_HAND_DUMMY = "L_Hand_Dummy";
				const string R_HAND_DUMMY = "R_Hand_Dummy";

				const string L_BUKI = "Buki_L";
				const string R_BUKI = "Buki_R";

				Common.eWeaponType m_Type;

				public override void Start()
				{
					base.Start();
					DisplayRendererWithPrefix("Hdn_", false);
				}

				/**
				 * @brief	アタッチメント設定.
				 *
				 * @param	actor	 	Target to act on.
				 * @param	weaponType	武器の種別です.
				 */
				public void Attach (aMbFieldActorEnemy actor, Common.eWeaponType weaponType)
				{
					m_Type = weaponType;
					// A type missing from this switch gets no attachment, but actor.Weapon is
					// still set below.
					switch (m_Type)
					{
					case Common.eWeaponType.Sword:
						AttachTo (actor, R_BUKI_DUMMY, false, false);
						break;
					case Common.eWeaponType.Axe:
						AttachTo (actor, R_BUKI_DUMMY, false, false);
						break;
					case Common.eWeaponType.Spear:
						AttachTo (actor, R_BUKI_DUMMY, false, false);
						break;
					case Common.eWeaponType.Bow:
						AttachBowTo (actor);
						break;
					case Common.eWeaponType.Gun:
						AttachTo (actor, R_BUKI_DUMMY, false, false);
						break;
					case Common.eWeaponType.Staff:
						AttachTo(actor, R_BUKI_DUMMY, false, false);
						break;
					}


					actor.Weapon = this;
				}

				/**
				 * @brief	対象物に張り付けます
				 *
				 * @param	actor	 	Target to act on.
				 * @param	dummy	 	.
				 * @param	left	 	true to left.
				 * @param	is_rotate	true if is rotate.
				 */
				private void AttachTo(aMbFieldActorEnemy actor, string dummy, bool left, bool is_rotate)
				{
					// If the weapon has no node with the given dummy name, the weapon's own object
					// takes its place and has its local transform reset.
					GameObject buki_dummy_node = CSTransform.SearchObjectFromName(gameObject, dummy);
					if (buki_dummy_node == null)
					{
						buki_dummy_node = gameObject;
					}
					buki_dummy_node.transform.localPosition = Vector3.zero;
					buki_dummy_node.transform.localEulerAngles = Vector3.zero;
					buki_dummy_node.transform.localScale = Vector3.one;
					// 回転する場合は位置方向を反転する.
					if (is_rotate)
					{
						// FromToRotation from left to right is a half turn; it is applied on top
						// of the current world rotation. Every call in Attach passes false here.
						Quaternion q = Quaternion.FromToRotation(Vector3.left, Vector3.right);

						transform.rotation = q * transform.rotation;
					}


					GameObject hand_node;
					string BUKI_DUMMY;
					string BUKI;
					if (left)
					{
						hand_node = cUtility.SearchObjectFromName(L_HAND_DUMMY, actor.Object);
						BUKI_DUMMY = L_BUKI_DUMMY;
						BUKI = L_BUKI;
					}
					else
					{
						hand_node = cUtility.SearchObjectFromName(R_HAND_DUMMY, actor.Object);
						BUKI_DUMMY = R_BUKI_DUMMY;
						BUKI = R_BUKI;
					}

					// When the hand dummy is found, the dummy is renamed and its renderers move to
					// the actor. Otherwise the weapon is parented to the actor root and no
					// renderers are moved.
					if (hand_node != null)
					{
						CSTransform.SetParentNoChangeLocalTransform(gameObject, hand_node);
						CSTransform.SetParent(buki_dummy_node, hand_node);
						buki_dummy_node.name = BUKI_DUMMY;

						AddRendererToSamurai(actor, buki_dummy_node, BUKI);
					}
					else
					{
						CSTransform.SetParentNoChangeLocalTransform(gameObject, actor.gameObject);
					}

					// Both animators are rebound after the hierarchy change so they bind to the
					// newly parented nodes.
					actor.Anim.Rebind();
					Anim.Rebind();
				}

				/**
				 * @brief	レンダラーを武器に埋め込みます.
				 *
				 * @param	dummy_node	 	武器のダミーのルートです.
				 * @param	buki_label   	.
				 */
				private void AddRendererToSamurai(aMbFieldActorEnemy actor, GameObject dummy_node, string buki_label)
				{
					// Numbering starts at 1 and counts only objects that have a Renderer.
					int index = 1;
					cUtility.GameObjectRecursiveProcessFromParent(dummy_node, delegate (GameObject obj)
					{
						Renderer renderer = obj.GetComponent<Renderer>();
						if (renderer != null)
						{
							// The format places the label before the index; for example, "Blade"
							// with Buki_R and index 1 becomes "Blade_Buki_R_001", labelled
							// "Buki_R_001".
							obj.name = obj.name + string.Format("_{1}_{0:D3}", index, buki_label );
							var renderer_in_weapon = new ActorSettings.cRenderer(obj.transform);
							renderer_in_weapon.Label = buki_label + string.Format("_{0:D3}",index);
							renderer_in_weapon.Parent = actor.Settings;
							actor.Settings.RendererListRuntime.Add(renderer_in_weapon);
						
							index++;
							// Removes the weapon's own entry for the same transform, so the
							// renderer is listed only under the actor; the break ends enumeration
							// right after the removal.
							foreach (var renderer_in_samurai in Settings.RendererListRuntime)
							{
								if (renderer_in_samurai.transform == renderer_in_weapon.transform)
								{
									Settings.RendererListRuntime.Remove(renderer_in_samurai);
									break;
								}
							}// foreach.
						}
					}
					);
				}

				/**
				 * @brief	弓はleftにアタッチされます
				 *
				 * @param	actor	The actor.
				 */
				private void AttachBowTo(aMbFieldActorEnemy actor)
				{
					// Unlike AttachTo, the nodes found here are used without a null fallback, and
					// the dummy keeps its name.
					GameObject buki_dummy_node = CSTransform.SearchObjectFromName(gameObject, L_BUKI_DUMMY);
					buki_dummy_node.transform.localPosition = Vector3.zero;
					buki_dummy_node.transform.localEulerAngles = Vector3.zero;
					buki_dummy_node.transform.localScale = Vector3.one;


					GameObject hand_node = cUtility.SearchObjectFromName(L_HAND_DUMMY, actor.Object);
					CSTransform.SetParentNoChangeLocalTransform(gameObject, hand_node);
					CSTransform.SetParent(buki_dummy_node, hand_node);

					AddRendererToSamurai(actor, buki_dummy_node, L_BUKI);

					actor.Anim.Rebind();
					Anim.Rebind();

					GameObject r_buki_dummy_node = CSTransform.SearchObjectFromName(gameObject, R_BUKI_DUMMY);
					if (r_buki_dummy_node != null)
					{
						// The right-hand dummy is destroyed so a bow keeps only its left-hand
						// parts.
						UnityEngine.Object.Destroy(r_buki_dummy_node);
					}
				}
			}
		}
	}
}
