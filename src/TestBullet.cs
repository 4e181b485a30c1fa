/*
 * A test bullet that, once Shoot is called, moves 0.2 units on x and y each frame. It destroys
 * itself when its renderer is no longer visible.
 */
using UnityEngine;

public class TestBullet : MonoBehaviour {

	private Transform m_transform;
	private Renderer m_renderer;

	private bool m_isRunning;

	private float m_angle;
	private float m_elapsedTime;

	void Start () {
		m_transform = transform;
		m_renderer = GetComponent<Renderer>();
	}
	
	void Update () {
		if(!m_isRunning)
			return;

		if(!m_renderer.isVisible) {
			m_isRunning = false;
			Destroy(gameObject);
			return;
		}

		m_transform.Translate(0.2f, 0.2f, 0f);

		// The angle advances 10 per frame and wraps once it passes 360, so 370 becomes 10.
		m_angle += 10;
		if (m_angle > 360)
			m_angle -= 360;
	}

	public void Shoot() {
		m_isRunning = true;
	}
}
