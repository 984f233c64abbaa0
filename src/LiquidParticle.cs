/*
 * Inspector-set references to one particle's rigidbody, transform and renderers; holds no logic.
 */
using UnityEngine;

public class LiquidParticle : MonoBehaviour {
	public Rigidbody2D rigid;
	public Transform particleTrans;
	public MeshRenderer renderer;
	public SpriteRenderer sprite;
}
