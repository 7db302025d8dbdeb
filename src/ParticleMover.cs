/*
 * Moves every child present at Start upward in local space by Speed units per second, once per
 * frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleMover : MonoBehaviour
{
    private List<Transform>_particles = new List<Transform>();

    public float Speed = 1f;

	// Use this for initialization
	void Start () {
        for (int i = 0; i < transform.childCount; i++)
            _particles.Add(transform.GetChild(i));
    }
	
	// Update is called once per frame
	void Update () {
        for (int i = 0; i < _particles.Count; i++)
        {
            _particles[i].localPosition += new Vector3(0, Time.deltaTime * Speed, 0);
            // A child past local y 500 jumps to -550, so each one loops over a 1050-unit span.
            // Children added after Start are not moved.
            if (_particles[i].localPosition.y > 500)
                _particles[i].localPosition = new Vector3(_particles[i].localPosition.x, -550, _particles[i].localPosition.z);
        }
    }
}
