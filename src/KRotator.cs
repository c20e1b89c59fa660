/*
 * Spins the transform about axis at speed degrees per second, and restores the identity rotation
 * each time the component is enabled.
 */
using UnityEngine;

public class KRotator : MonoBehaviour 
{
	public float speed = 90f;

	public Vector3 axis = Vector3.up;

	Transform _transform;

	void Awake() 
	{
		_transform = transform;
	}

	void OnEnable() 
	{
		_transform.rotation = Quaternion.identity;
	}

	void Update()
	{
		_transform.rotation *= Quaternion.AngleAxis(speed * Time.deltaTime, axis);		
	}
};
