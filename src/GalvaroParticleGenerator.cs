/*
 * Spawns batches of UI2DSprite particles as children of this object at random intervals. Each
 * particle moves right along a sine wave until it has covered a random distance, fading in over
 * the first tenth of that distance and out over the last tenth. Finished particles are hidden and
 * moved from listOfObjects to listOfObjectsDeactivated. Later batches reuse them through ReInit
 * before creating new ones, so sprites are pooled rather than destroyed. Every ParticleObject
 * registers itself in its generator's lists, so the constructor's result needs no variable.
 */
using UnityEngine;
using System.Collections.Generic;

// скрипт который генерирует рандомное движение и время жизни спрайтам на сцене
// вставляем в префаб + закидываем спрайты
public class GalvaroParticleGenerator : MonoBehaviour 
{
	public float minGenerationPeriod		= 1f;
	public float maxGenerationPeriod 		= 2f;
	private float timerGeneration;

	public int minCountPerGeneration		= 1;
	public int maxCountPerGeneration		= 2;

	public Color colorOfParticles;

	public Vector3 minStartPosition 		= Vector3.zero;
	public Vector3 maxStartPosition 		= Vector3.zero;

	public Vector3 minScale 				= Vector3.zero;
	public Vector3 maxScale 				= Vector3.zero;

	public float minDistance 				= 100;
	public float maxDistance 				= 1000;

	public float minSpeedVertical;
	public float maxSpeedVertical;

	public float minSpeed					= 1f;
	public float maxSpeed					= 1f;

	public float minSinusoidAplitude		= 1f;
	public float maxSinusoidAplitude		= 100f;

	public float minSinusoidPeriod			= 1f;
	public float maxSinusoidPeriod			= 100f;

	public List<Sprite> listOfSprites		= new List<Sprite>();

	/// <summary>
	/// Holds one child sprite and its motion values. All random values are drawn again from the
	/// generator's current min and max fields each time the particle is reused.
	/// </summary>
	public class ParticleObject
	{
		GalvaroParticleGenerator initiator;

		public UI2DSprite spr;

		float speed;
		float speedVertical;

		float distance;
		float distanceleft;

		float sinPeriod;
		float sinAmplitude;

		float startRandomSinus;

		public ParticleObject(GalvaroParticleGenerator generator)
		{
			initiator = generator;
			PlayAnimations ();
		}

		public void ReInit()
		{
			// Leaving the pool before PlayAnimations adds the particle to the active list keeps it
			// in only one list.
			initiator.listOfObjectsDeactivated.Remove (this);
			spr.gameObject.SetActive (true);

			PlayAnimations ();
		}

		void PlayAnimations()
		{
			// The child sprite is created once per particle, and later reuse keeps the same
			// object.
			if(spr == null) spr = NGUITools.AddMissingComponent<UI2DSprite>(NGUITools.AddChild(initiator.gameObject));

			spr.depth = 5;
			// The list must hold at least one sprite, because entry 0 is read here.
			spr.sprite2D = initiator.listOfSprites[0];
			spr.width = spr.sprite2D.texture.width;
			spr.height = spr.sprite2D.texture.height;

			spr.color = initiator.colorOfParticles;

			// Half of the particles are brightened by up to 0.3 per channel and the rest darkened
			// by up to 0.3. Subtracting white also lowers alpha, so adding black raises it again.
			if(Random.value < 0.5f)
			{
				spr.color += Color.white * 0.3f * Random.value;
			}
			else
			{
				spr.color -= Color.white * 0.3f * Random.value;
				spr.color += Color.black;
			}

			spr.transform.localScale = RandomBetween(Vector3.one * 0.5f, Vector3.one);
			spr.transform.localPosition = RandomBetween(initiator.minStartPosition, initiator.maxStartPosition);
			spr.transform.localScale = RandomBetween(initiator.minScale, initiator.maxScale);

			speed = RandomBetween(initiator.minSpeed, initiator.maxSpeed);
			speedVertical = RandomBetween(initiator.minSpeedVertical, initiator.maxSpeedVertical);

			distanceleft = distance = RandomBetween(initiator.minDistance, initiator.maxDistance);

			sinPeriod = RandomBetween(initiator.minSinusoidPeriod, initiator.maxSinusoidPeriod);
			sinAmplitude = RandomBetween(initiator.minSinusoidAplitude, initiator.maxSinusoidAplitude);

			startRandomSinus = Random.value * 10f;

			initiator.listOfObjects.Add(this);
		}

		public void UpdatePosition(float ttime)
		{
			float posX = speed * ttime;
			// The vertical step follows a sine of the distance still to travel, so one wave cycle
			// spans 2π·sinPeriod units of distance whatever the speed.
			float posY = Mathf.Sin(distanceleft / sinPeriod) * sinAmplitude * ttime;

			spr.transform.localPosition += Vector3.right * posX + Vector3.up * (posY + speedVertical * ttime);
			// Only horizontal movement uses up the distance, so a particle with speed 0 never
			// finishes.
			distanceleft -= posX;

			if(distanceleft <= 0)
			{
				// The particle removes itself from listOfObjects here, which is why the
				// generator's Update walks that list backwards.
				initiator.listOfObjects.Remove(this);
				initiator.listOfObjectsDeactivated.Add(this);

				spr.gameObject.SetActive(false);
				return;
			}

			// For a distance of 1000, alpha rises from 0 at 1000 left to 1 at 900 left, holds at
			// 1, then falls to 0. For example, 50 left gives 0.5.
			if(distanceleft < 0.1f * distance)
			{
				spr.alpha = 1f - (0.1f * distance - distanceleft) / (0.1f * distance);
			}
			else
			if(distanceleft > 0.9f * distance)
			{
				spr.alpha = 1f - (distanceleft - 0.9f * distance) / (0.1f * distance);
			}
			else
			{
				spr.alpha = 1f;
			}
		}
	}

	/// <summary>
	/// listOfObjects holds the active particles that are advanced each frame, and
	/// listOfObjectsDeactivated holds the hidden ones waiting for reuse.
	/// </summary>
	List<ParticleObject> listOfObjects = new List<ParticleObject> ();
	List<ParticleObject> listOfObjectsDeactivated = new List<ParticleObject> ();

	void Update()
	{
		timerGeneration -= Time.deltaTime;

		if (timerGeneration <= 0) 
		{
			// timerGeneration starts at 0, so the first Update spawns a batch at once.
			timerGeneration = RandomBetween(minGenerationPeriod, maxGenerationPeriod);

			int count = NGUITools.RandomRange(minCountPerGeneration, maxCountPerGeneration);

			for (int i = 0; i < count; i++)
			{
				if(listOfObjectsDeactivated.Count > 0)
				{
					// This reuses the last pooled particle. ReInit removes it from the pool, so
					// each pass of the loop takes a different one.
					listOfObjectsDeactivated[listOfObjectsDeactivated.Count - 1].ReInit();
				}
				else
				{
					new ParticleObject(this);
				}
			}
		}

		int countList = listOfObjects.Count;
		for (int i = countList - 1; i >= 0; i--)
		{
			listOfObjects[i].UpdatePosition(Time.deltaTime);
		}
	}

	public static float RandomBetween(float a, float b)
	{
		// Interpolates with a random factor, and a > b also works. For example, (2, 1) gives
		// values between 1 and 2.
		return a + Random.value * (b - a);
	}

	public static Vector3 RandomBetween(Vector3 a, Vector3 b)
	{
		return new Vector3 (RandomBetween(a.x, b.x), RandomBetween(a.y, b.y), RandomBetween(a.z, b.z));
	}
}
