/*
 * Every 0.8 s, first 0.2 s after Start, moves the object to a random local x in [-1,1] and y in
 * [-0.5,1], keeping z. StopParticles turns off looping and deactivates the object 6 s later, so
 * already emitted particles can finish.
 */
using UnityEngine;
using System.Collections;

public class FireworksParticleScript : MonoBehaviour 
{
	float timer;
	Vector3 position;

	void Start ()
	{
		timer = 0.2f;
		position = transform.localPosition;
	}
	
	void Update ()
	{
		timer -= Time.deltaTime;
		if (timer < 0f)
		{
			timer += 0.8f;

			position.x = Random.Range(-1f,1f);
			position.y = Random.Range(-0.5f,1f);

			transform.localPosition = position;
		}
	}

	public void StopParticles()
	{
		StartCoroutine(StopParticlesEnumerator());
	}

	IEnumerator StopParticlesEnumerator()
	{
		ParticleSystem ps = gameObject.GetComponent<ParticleSystem>();
		ps.loop = false;
		yield return new WaitForSeconds(6f);
		gameObject.active = false;
	}
}
