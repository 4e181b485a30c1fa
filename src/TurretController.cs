/*
 * An enemy turret that, once woken, switches on all its fire controllers. While running, it moves
 * down each frame using the base class's movement.
 */
using CommonFramework;
using UnityEngine;

public class TurretController : IEnemyController {

    private void Start() {
        Init();
    }

    private void Update() {
		if(!m_isRunning)
			return;
        MoveDown();
    }

    override public void WakeUp() {
        base.WakeUp();
        SetFire(true);
        m_isMovingDown = true;
    }

	/// <summary>
	/// Every fire controller receives the same flag, with -1 as the second argument.
	/// </summary>
	protected override void SetFire(bool isRunnable) {
		for (int i = 0; i < m_fireControllerList.Length; i++)
		{
			m_fireControllerList[i].SetFireOnEnemy(isRunnable, -1);
		}
	}

}
