/*
 * Moves a sprite from Pos_from to Pos_to over Duration seconds, then starts over, shifted sideways
 * by a random amount up to Max_x_add that is chosen again on each lap. Its alpha rises to
 * Max_alpha at mid-lap and falls back to zero by the end. Delay only holds back the first lap,
 * because it is counted down just once.
 */
using UnityEngine;

public class GalvaroAnimLights : MonoBehaviour 
{
	Transform Tr;
	UI2DSprite Spr;

	public float Duration = 1.0f;
	public float Delay;

	public float Max_x_add;
	private float x_add;

	public float Max_alpha = 1.0f;

	public Vector3 Pos_from = new Vector3();
	public Vector3 Pos_to = new Vector3();

	private float time_pos;
	private float deltatime;

	private float time_pos_percent;
	private float time_pos_percent_h;

	void Awake()
	{
		Tr = transform;
		Spr = GetComponent<UI2DSprite>();
		SetNull();
	}

	void Update () 
	{
		deltatime = Time.deltaTime;

		if(Delay > 0)
		{
			Delay -= deltatime;
			return;
		}

		time_pos_percent = time_pos/Duration;

		if(time_pos_percent < 0.5f)
		{
			// This is a triangle wave. At 25% of the lap alpha is half of Max_alpha, at 50% it is
			// full, and at 75% it is half again.
			time_pos_percent_h = time_pos_percent * 2;
		}
		else
		{
			time_pos_percent_h = (1 - time_pos_percent) * 2;
		}

		Tr.localPosition = Pos_from + (Pos_to - Pos_from) * time_pos_percent + Vector3.right * x_add;
		if(Spr != null) Spr.alpha = time_pos_percent_h * Max_alpha;

		time_pos += deltatime;

		if(time_pos >= Duration)
		{
			SetNull();
		}
	}

	public void SetNull()
	{
		x_add = Random.value * Max_x_add;
		if(Spr != null) Spr.alpha = 0;
		time_pos = 0;
	}
}
