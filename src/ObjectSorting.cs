/*
 * At Start, sets this Renderer's material render queue to rQueue; the material accessor gives a
 * per-renderer instance, leaving other users unchanged.
 */
using UnityEngine;

/// <summary>
/// マテリアルのRenderQueueをそれより大きな値にすれば任意のオブジェクトを手前に描画できます。
/// NGUIではシェーダのRenderQueue3000+Depthの値が描画順になっているので、
/// </summary>
/// 
public class ObjectSorting : Samurai.aMb
{
	[Header ("マテリアルのRenderQueueをそれより大きな値にすれば任意のオブジェクトを手前に描画できます。")]
	[Header ("NGUIではシェーダのRenderQueue3000+Depthの値が描画順になっているので、")]
	[SerializeField]
	private int rQueue;
	private Renderer rd;

	void Start ()
	{
		rd = gameObject.GetComponent<Renderer> ();
		rd.material.renderQueue = rQueue; 
	}
}
