/*
 * Shows status-condition effects on a battle character, keeping one prefab instance per condition
 * type in an eight-slot array indexed by type. add instantiates and parents an instance, then push
 * hides the shown one and plays the new one. When more than one is held, Update rotates through
 * the occupied slots: each plays for 1.1 seconds, then stops emitting for 0.4 seconds. remove only
 * marks a slot, and pop destroys it on the next stop() or remove. Type 2 also freezes the child
 * Animator on the damage pose and shakes the object sideways with one-dimensional noise.
 */
using UnityEngine;
using Peltevex.Game;
using Peltevex.Game.Battle;

namespace Peltevex
{
namespace Scenes.Battle
{
public class ConditionEffect : MonoBehaviour
{
	// PERLIN_NOISE ////////////////////////////////
	/**
	 * Gradient array (3d).
	 */
	static private readonly sbyte[,] grad3_ = new sbyte[,]{
		{ 1, 1, 0}, { -1, 1, 0}, { 1, -1, 0}, { -1, -1, 0},
		{ 1, 0, 1}, { -1, 0, 1}, { 1, 0, -1}, { -1, 0, -1},
		{ 0, 1, 1}, { 0, -1, 1}, { 0, 1, -1}, { 0, -1, -1},
		{ 1, 1, 0}, { -1, 1, 0}, { 0, -1, 1}, { 0, -1, -1},
	};

	public static float shakeDistance_ = 0.004f;

	/// <summary>
	/// Quintic curve 6x^5 - 15x^4 + 10x^3: maps 0, 0.5 and 1 to themselves with zero slope at both
	/// ends.
	/// </summary>
	private static float fade(float x) {
	    return x * x * x * (x * (x * 6F - 15F) + 10F);
	}

	/// <summary>
	/// The scaled point lies between lattice points i0 and i0 + 1, each with a ±1 gradient picked
	/// through hash_, and fade blends the two ramps into a value of about -1..1. Example: point 0.3
	/// with frequency 7.1 gives 2.13, so i0 = 2, t0 = 0.13 and t1 = -0.87. At integer points the
	/// result is 0.
	/// </summary>
	public static float perlin1D(float point, float frequency)
	{
	    point *= frequency;

	    int i0 = Mathf.FloorToInt(point);
	    float t0 = point - i0;
	    float t1 = t0 - 1F;

	    // Masking keeps i0 in 0..255, so i1 is at most 256 and still inside the 512-entry table;
	    // -1 & 255 gives 255.
	    i0 &= HashMask;
	    int i1 = i0 + 1;

	    float g0 = grad3_[hash_[i0] & 1, 0];
	    float g1 = grad3_[hash_[i1] & 1, 0];

	    float v0 = g0 * t0;
	    float v1 = g1 * t1;

	    float t2 = fade(t0);

	    float a = v0;
	    float b = v1 - v0;
	    return (a + b * t2) * 2F;
	}

	/// <summary>
	/// Returns the noise magnitude with the sign opposite to prev, treating a prev of 0 as
	/// positive, so a value fed back each frame alternates sides.
	/// </summary>
	public static float perlin1DFlipSign(float point, float frequency, float prev)
	{
		float ret = perlin1D(point, frequency);
		return (0F <= prev) ? -Mathf.Abs(ret) : Mathf.Abs(ret);
	}

	//=========================================================================
	/**
	 * Permutation table of 512 numbers (256 values repeated twice).
	 */
	private static byte[] hash_ = new byte[]{
	    54, 137, 147, 235, 144, 239, 102, 28, 240, 226, 232, 143, 0, 51, 105,
	132, 39, 34, 96, 206, 252, 146, 4, 195, 213, 70, 29, 183, 201, 15, 42, 253,
	52, 93, 14, 184, 204, 145, 38, 190, 2, 227, 211, 80, 228, 192, 87, 22, 84,
	198, 185, 81, 151, 207, 180, 251, 153, 176, 123, 172, 161, 37, 5, 163, 154,
	179, 95, 164, 186, 152, 10, 68, 11, 100, 115, 197, 174, 159, 150, 21, 12,
	77, 224, 138, 86, 133, 41, 169, 242, 13, 59, 79, 73, 60, 57, 48, 98, 170,
	78, 209, 156, 64, 216, 25, 167, 136, 214, 165, 30, 17, 218, 31, 187, 246,
	182, 155, 101, 40, 205, 103, 58, 130, 8, 230, 126, 212, 104, 74, 255, 66,
	139, 125, 33, 249, 26, 1, 140, 157, 210, 221, 83, 166, 119, 134, 241, 248,
	243, 245, 114, 231, 47, 92, 171, 142, 3, 149, 160, 238, 18, 215, 16, 128,
	82, 112, 181, 237, 72, 236, 196, 233, 50, 99, 89, 65, 127, 178, 94, 191,
	62, 129, 35, 24, 20, 177, 193, 208, 7, 250, 117, 43, 148, 121, 49, 69, 108,
	67, 200, 6, 9, 76, 90, 158, 124, 110, 175, 220, 36, 173, 234, 88, 219, 53,
	120, 168, 141, 56, 113, 189, 162, 27, 106, 229, 199, 63, 32, 75, 109, 118,
	131, 107, 116, 44, 46, 111, 71, 188, 247, 202, 85, 244, 122, 23, 194, 91,
	55, 61, 254, 45, 19, 222, 203, 97, 217, 225, 135, 223,
	54, 137, 147, 235, 144, 239, 102, 28, 240, 226, 232, 143, 0, 51, 105,
	132, 39, 34, 96, 206, 252, 146, 4, 195, 213, 70, 29, 183, 201, 15, 42, 253,
	52, 93, 14, 184, 204, 145, 38, 190, 2, 227, 211, 80, 228, 192, 87, 22, 84,
	198, 185, 81, 151, 207, 180, 251, 153, 176, 123, 172, 161, 37, 5, 163, 154,
	179, 95, 164, 186, 152, 10, 68, 11, 100, 115, 197, 174, 159, 150, 21, 12,
	77, 224, 138, 86, 133, 41, 169, 242, 13, 59, 79, 73, 60, 57, 48, 98, 170,
	78, 209, 156, 64, 216, 25, 167, 136, 214, 165, 30, 17, 218, 31, 187, 246,
	182, 155, 101, 40, 205, 103, 58, 130, 8, 230, 126, 212, 104, 74, 255, 66,
	139, 125, 33, 249, 26, 1, 140, 157, 210, 221, 83, 166, 119, 134, 241, 248,
	243, 245, 114, 231, 47, 92, 171, 142, 3, 149, 160, 238, 18, 215, 16, 128,
	82, 112, 181, 237, 72, 236, 196, 233, 50, 99, 89, 65, 127, 178, 94, 191,
	62, 129, 35, 24, 20, 177, 193, 208, 7, 250, 117, 43, 148, 121, 49, 69, 108,
	67, 200, 6, 9, 76, 90, 158, 124, 110, 175, 220, 36, 173, 234, 88, 219, 53,
	120, 168, 141, 56, 113, 189, 162, 27, 106, 229, 199, 63, 32, 75, 109, 118,
	131, 107, 116, 44, 46, 111, 71, 188, 247, 202, 85, 244, 122, 23, 194, 91,
	55, 61, 254, 45, 19, 222, 203, 97, 217, 225, 135, 223,
	};

	const int PermutationTableSize = 512;
	const int NumGrad3 = 16;
	const int HashSize = 256;
	const int HashMask = 255;
	//=========================================================================

	// None
	public const int State_None = 0;
	// Play Effect.
	public const int State_Play = 1;
	// Stop Effect.
	public const int State_Stop = 2;

	public const string AnimDamageName = "damage";
	
	/// <summary>
	/// Slot being shown or stopped; a slot index equals the condition type.
	/// </summary>
	private int current_ = 0;
	private int size_    = 0;
    private int state_   = State_None;
    private float time_  = 0.0f;
    private float playTime_  = 0.0f;
    /// <summary>
    /// Slot waiting for pop, or -1 when none; only one can be pending.
    /// </summary>
    private int destroy_ = -1;

    Animator animator_ = null;

	private struct Node
	{
		public GameObject	effect_;
	}

	/// <summary>
	/// Eight slots, so any type passed to add or remove must be 0..7.
	/// </summary>
	private Node[] nodes_ = new Node[8];

	public void resetAnimation()
	{
		if (null != animator_)
		{
			animator_.speed = 1.0f;
		}
	}

	/// <summary>
	/// Jumps layer 0 to normalized time 0.1, evaluates it at once, then holds that pose with speed
	/// 0.
	/// </summary>
	private void setAnimation()
	{
		animator_.Play(AnimDamageName, 0, 0.1f);
		animator_.Update(0.0f);
		animator_.speed = 0.0f;
	}

	/// <summary>
	/// A type that already has an instance is ignored, so repeated adds keep a single effect.
	/// </summary>
	public void add(int type, GameObject prefab, Vector3 offset)
	{
		if (type == 2 && null == animator_)
		{
			animator_ = GetComponentInChildren<Animator>();
			setAnimation();
		}

		int index = findTypeIndex(type);
		if (0 <= index)
		{
			return;
		}

		GameObject attach = GameObject.Instantiate<GameObject>(prefab);
        attach.name = Game.Battle.Effect.BadPath[type];

		int to = Game.Battle.Effect.BadTarget[type];
        Transform target = DevilAttributes.find(this.gameObject, to);
		attach.transform.SetParent(target);
		attach.transform.localPosition = offset;
		
		// Initialize the particles from the attributes.
		var statusEffect = attach.GetComponent<EffectStatus>();
		if (statusEffect != null)
		{
            DevilAttributes attr = GetComponent<DevilAttributes>();
            statusEffect.InitParticle(attr);
		}

		attach.SetActive(false);
		
		push(type, attach);
	}

	public void remove(int type)
	{
		// Flushes an earlier pending removal first, because destroy_ holds only one slot.
		if (0 <= destroy_)
		{
			pop(destroy_);
			destroy_ = -1;
		}

		if (type == 2 && null != animator_)
		{
			animator_.speed = 1.0f;
			animator_ = null;
			transform.localPosition = Vector3.zero;
		}

		int index = findTypeIndex(type);
		if (index < 0)
		{
			return;
		}

		// If the slot is the one on screen, its particles stop now and Update destroys it after
		// the 0.4-second Stop phase; otherwise it waits for the next stop() or remove.
		destroy_ = index;
		if (current_ == index)
		{
			stop(index);
		}
	}

    private int findTypeIndex(int type)
    {
        return (nodes_[type].effect_) ? type : -1;
    }
    
    private void push(int type, GameObject effect)
	{
	    nodes_[type].effect_ = effect;
		size_++;

		stop();
		current_ = type;
		play(current_);
	}

    private void pop(int index)
	{
		if (null != nodes_[index].effect_)
		{
			Destroy(nodes_[index].effect_);
		    nodes_[index].effect_ = null;
		}

	    size_--;
	}
	
	/// <summary>
	/// Example: with slots 1 and 4 occupied and current_ 4, the scan visits 5, 6, 7 and 0, then
	/// picks 1. If no other slot is occupied, it replays current_. With nothing held, the state
	/// falls back to None.
	/// </summary>
	private void play()
	{
		if (0 == size_)
		{
			current_ = 0;
			state_ = State_None;
			return;
		}

        int next = (current_ + 1) % nodes_.Length;
        while (next != current_)
		{
            if (null != nodes_[next].effect_)
            {
                break;
            }
            next = (next + 1) % nodes_.Length;
        }
	
		current_ = next;
		play(current_);
	}

	private void play(int index)
	{
		if (null != nodes_[index].effect_)
		{
			playTime_ = 0.0f;
			state_ = State_Play;
            nodes_[index].effect_.SetActive(true);

			var particles = nodes_[index].effect_.GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem particle in particles) {
				particle.Play();
			}
		}
	}

	private void stop()
	{
		if (null != nodes_[current_].effect_)
		{
			nodes_[current_].effect_.SetActive(false);
		}

		if (0 <= destroy_)
		{
			pop(destroy_);
			destroy_ = -1;
		}
	}

	/// <summary>
	/// Stops emission but leaves the object active; stop() hides it later.
	/// </summary>
	private void stop(int index)
	{
		if (null != nodes_[index].effect_)
		{
			var particles = nodes_[index].effect_.GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem particle in particles) {
				particle.Stop();
			}
			playTime_ = 0.0f;
			state_ = State_Stop;
		}
	}

	void Update()
	{
		switch (state_)
		{
		case State_None:
			break;
		case State_Play:
			// A lone effect loops by subtracting the period; with others waiting it moves to Stop.
			if (1.1f <= playTime_)
			{
				if (1 < size_)
				{
					stop(current_);
				}
                else
				{
					playTime_ -= 1.1f;
				}
			}
			else
			{
				playTime_ += Time.deltaTime;
			}
			break;
		case State_Stop:
			if (0.4f <= playTime_)
			{
				stop();
				play();
			}
			else
			{
				playTime_ += Time.deltaTime;
			}
			break;
		}

		if (null != animator_)
		{
		    Vector3 pos = Vector3.zero;
		    // Rebuilt from zero each frame, so y and z stay 0 and x alternates sign.
		    pos.x = perlin1DFlipSign(time_, 7.1F, transform.localPosition.x) * shakeDistance_;
		    transform.localPosition = pos;
		    time_ += Time.deltaTime;
		    if (100.0f < time_)
		    {
		    	time_ -= 100.0f;
		    }

			AnimatorStateInfo currentState = animator_.GetCurrentAnimatorStateInfo(0);
			if (!currentState.IsName(AnimDamageName) || 0.0f < currentState.speed)
			{
				setAnimation();
			}
		}
	}

    /// <summary>
    /// Destroys each instance still held in a slot.
    /// </summary>
    void OnDestroy()
    {
        for (int i = 0; i < nodes_.Length; i++)
		{
		    Destroy(nodes_[i].effect_);
        }
    }
}
} // Battle
} // Peltevex
