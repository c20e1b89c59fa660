/*
 * Polls touches and the Escape key each frame once input is unblocked, and routes each touch by
 * phase to the press, drag and release handlers using the touch's finger id. Awake sets the
 * singleton, fills a fixed pool of Finger objects and starts with input blocked, so nothing is
 * processed until something sets inputBlock to false.
 */
using UnityEngine;

public class KInputManager : MonoBehaviour
{
	/// <summary>
	/// Touches beyond the first five in a frame are ignored.
	/// </summary>
	const int kMaxFingers                   = 5;
	
	public static KInputManager Instance;
	
	bool m_inputBlock;

	/// <summary>
	/// Follows one finger in world space; camera must be assigned before Drag, since Drag converts
	/// the screen position through it.
	/// </summary>
	public class Finger
	{
		Camera _camera;
		Vector3 _position;

		public Camera camera
		{
			set { _camera = value; }
		}

		public void Drag(Vector3 screenPos)
		{
			Vector3 worldPos = _camera.ScreenToWorldPoint(screenPos);
			Vector3 worldDelta = worldPos - _position;
			_position = worldPos;
		}

		public void Release()
		{
		}
	}

	Finger[] m_fingers;

	///////////////////////////////////////////////////////////////////////////////////////////
	/// Public functions
	///////////////////////////////////////////////////////////////////////////////////////////
	
	public bool inputBlock
	{
		get { return m_inputBlock; }
		set { m_inputBlock = value; }
	}

	bool HandlePress(int fingerId, Vector3 screenPos)
	{
		return false;
	}

	void HandleDrag(int fingerId, Vector3 screenPos)
	{
	}

	void HandleRelease(int fingerId)
	{
	}

	void HandleBackPress()
	{
	}


	///////////////////////////////////////////////////////////////////////////////////////////
	/// Private Process Functions
	///////////////////////////////////////////////////////////////////////////////////////////

	void ProcessTouch()
	{
		// Only the first Began touch in a frame that HandlePress accepts becomes primary; once one
		// is found, later Began touches that frame skip HandlePress entirely.
		bool foundPrimary = false;
		
		int count = Mathf.Min(Input.touchCount, kMaxFingers);
		for (int i = 0; i < count; i++)
		{
			Touch touch = Input.GetTouch(i);

			switch (touch.phase)
			{
				case TouchPhase.Began:
					if (!foundPrimary && HandlePress(touch.fingerId, touch.position))
					{
						foundPrimary = true;
					}
					break;
				case TouchPhase.Moved:
					HandleDrag(touch.fingerId, touch.position);
					break;
				// Ended and Canceled both release; Stationary touches fall through with nothing
				// done.
				case TouchPhase.Ended:
				case TouchPhase.Canceled:
					HandleRelease(touch.fingerId);
					break;
			}
		}
	}
	
	void ProcessMouse()
	{
		bool button = Input.GetMouseButton(0);
	}
	
	void ProcessKey()
	{
		// On Android the back button arrives as Escape.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			HandleBackPress();
		}
	}

	///////////////////////////////////////////////////////////////////////////////////////////
	/// Message Functions
	///////////////////////////////////////////////////////////////////////////////////////////

	void Awake()
	{
		Instance = this;

		m_fingers = new Finger[kMaxFingers];

		for (int i = 0; i < m_fingers.Length; i++)
		{
			m_fingers[i] = new Finger();
		}

		inputBlock = true;
	}

	void Start()
	{
	}
	
	void Update()
	{
		// Touch, then key, then mouse, each only while unblocked.
		if (!inputBlock)
		{
			ProcessTouch();
			ProcessKey();
			ProcessMouse();
		}
	}
}
