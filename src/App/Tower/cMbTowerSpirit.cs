/*
 * Floats an object around its starting local position with a per-frame phase machine. Init records
 * the start, Move eases along a curve to a random offset over a random time, and Wait pauses for a
 * random time. The Move and Wait phases share the m_TimeCount and m_MoveCount timers, which are
 * reset at each phase change.
 */
namespace Samurai.App.Tower {
	using UnityEngine;

	public class cMbTowerSpirit : UnityEngine.MonoBehaviour {
		[SerializeField]
		private int	minX;
		[SerializeField]
		private int	maxX;
		[SerializeField]
		private int	minY;
		[SerializeField]
		private int	maxY;

		[SerializeField]
		private int		minMoveTime;
		[SerializeField]
		private int		maxMoveTime;

		[SerializeField]
		private float	minWaitTime;
		[SerializeField]
		private float	maxWaitTime;

		private enum ePhase {
			Init,
			Move,
			Wait,
		}


		Vector3		defaultPos;		//初期位置
		ePhase		m_Phase;
		bool		m_Looping;

		public bool isLooping { get { return m_Looping; } }
		public void stop() { m_Looping = false; }

		float		m_TimeCount;
		float		m_MoveCount;		//移動カウント

		float		m_MoveX;
		float		m_MoveY;
		Vector3		m_StartPos;
		Vector3		m_EndPos;


		void Start () {
		}
		
		void Update () {
			switch( m_Phase ) {
			case ePhase.Init:
				// Only the first Update runs Init, because later cycles call initPosition from
				// waitPosition. Every target is therefore offset from this first position, not
				// from the last target.
				defaultPos	= this.transform.localPosition;
				initPosition();
				break;
			case ePhase.Move:
				movePosition();
				break;
			case ePhase.Wait:
				waitPosition();
				break;
			}
		}

		/// <summary>
		/// 位置初期化
		/// </summary>
		void initPosition() {


			//移動タイプでセット
			float	move_y	= Random.Range( minY, maxY );
			// With int bounds Random.Range excludes the maximum, so minX 0 and maxX 10 give
			// offsets 0 to 9; the same holds for the move time.
			float	move_x	= Random.Range( minX, maxX );
			m_MoveCount	= Random.Range( minMoveTime, maxMoveTime );
			m_TimeCount	= 0.0f;

			m_StartPos	= this.transform.localPosition;
			m_EndPos	= new Vector3( defaultPos.x + move_x, defaultPos.y + move_y );


			movePosition();

			m_Phase		= ePhase.Move;
		}

		/// <summary>
		/// 移動する
		/// </summary>
		void movePosition() {


			m_TimeCount += Time.deltaTime;

			float	t		= m_TimeCount / m_MoveCount;

			// The eased value drives a quadratic Bezier whose control point is (start.x, end.y).
			// The path first leans vertical, then bends across to the target.
			float	bz_y	= BezierAnimationCurve( t );

			// 制御点
			var C = new Vector3( m_StartPos.x, m_EndPos.y, 0f );
			// ベジェ曲線
			float x = (1f - bz_y) * (1f - bz_y) * m_StartPos.x + 2f * (1f - bz_y) * bz_y * C.x + bz_y * bz_y * m_EndPos.x;
			float y = (1f - bz_y) * (1f - bz_y) * m_StartPos.y + 2f * (1f - bz_y) * bz_y * C.y + bz_y * bz_y * m_EndPos.y;

			this.transform.localPosition	= new Vector3(x, y, 0f);

			if( m_TimeCount >= m_MoveCount ) {

				m_TimeCount		= 0.0f;
				// m_MoveCount is reused as the wait length; with float bounds the maximum can be
				// reached.
				m_MoveCount		= Random.Range( minWaitTime, maxWaitTime );

				m_Phase		= ePhase.Wait;
			}
		}

		/// <summary>
		/// 待機中
		/// </summary>
		void waitPosition() {

			m_TimeCount += Time.deltaTime;

			if( m_TimeCount >= m_MoveCount ) {
				initPosition();
			}
		}

		private float BezierAnimationCurve( float t ) {
			// Eases in, then out: t 0.25 gives 0.125, 0.5 gives 0.5, 0.75 gives 0.875 and 1 gives
			// 1.
			return t < 0.5 ? 2.0f * t * t : -1.0f +(4.0f - 2.0f * t) * t;
		}
	}
}
