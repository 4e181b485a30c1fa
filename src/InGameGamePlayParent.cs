/*
 * Builds the parent transforms that gameplay objects are grouped under and records them in
 * parentTable by ePlayGameParentType. DoCreate must run before parentTable is read. It either
 * builds a fresh "GamePlay" root with one child per type, or reuses an assigned root and fills
 * only the missing slots through CheckCreateChild.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CommonFramework;

public class InGameGamePlayParent : MonoBehaviour {

    public enum ePlayGameParentType{
        PlayGame = 0,
        Player,
        Enemy,
        Bullet,
        Item,
        Map,
        Fx,
        Collision,
    }

  	public Transform playGameRoot;
    public Transform playerParent;
    public Transform bossParent;
    public Transform enemyParent;
    public Transform  bulletParent;
    public Transform itemParent;
    public Transform mapParent;
    public Transform  fxParent;
    public Transform  collisionParent;

	/// <summary>
	/// Null until DoCreate runs; each DoCreate call replaces it with a new dictionary.
	/// </summary>
	public Dictionary<ePlayGameParentType, Transform> parentTable;

    public void DoCreate (){

    	parentTable = new Dictionary<ePlayGameParentType, Transform>();

        Transform trans = playGameRoot;
        // With no root assigned, every type except PlayGame gets a new child named after its enum
        // value. Item and Collision children are created and stored in the table too, but only the
        // five fields below are assigned from it.
        if( trans == null ) {
        	trans = new GameObject("GamePlay").transform;


            playGameRoot = trans;

        	parentTable.Add(ePlayGameParentType.PlayGame, trans);

	        foreach(ePlayGameParentType parentType in Enum.GetValues(typeof(ePlayGameParentType))) {
	        	if( parentType == ePlayGameParentType.PlayGame )
	        		continue;

	        	GameObject child = new GameObject(parentType.ToString());

	        	child.transform.SetParent(trans);
	        	child.transform.position = Vector3.zero;

	        	parentTable.Add(parentType, child.transform);
	        }

	        playerParent = parentTable[ePlayGameParentType.Player ];
	        enemyParent = parentTable[ePlayGameParentType.Enemy ];
	        bulletParent = parentTable[ePlayGameParentType.Bullet ];
	        mapParent = parentTable[ePlayGameParentType.Map ];
	        fxParent = parentTable[ePlayGameParentType.Fx ];


        } else {
        	
        	// With an assigned root, only PlayGame, Player, Enemy, Bullet, Map and Fx get entries.
        	// Item and Collision are absent from the table on this path, so indexing them fails.
        	parentTable.Add(ePlayGameParentType.PlayGame, trans);

	        playerParent = CheckCreateChild(ePlayGameParentType.Player, playerParent, trans );
	        enemyParent = CheckCreateChild(ePlayGameParentType.Enemy, enemyParent, trans );
	        bulletParent = CheckCreateChild(ePlayGameParentType.Bullet, bulletParent, trans );
	        mapParent = CheckCreateChild(ePlayGameParentType.Map, mapParent, trans );
	        fxParent = CheckCreateChild(ePlayGameParentType.Fx, fxParent, trans );
	        
        }
    }

	/// <summary>
	/// Returns inGameObject when it is set, and otherwise a new child of inParent named after
	/// inEnum. Either way the result is written into parentTable, overwriting any existing entry
	/// for that type.
	/// </summary>
	protected Transform CheckCreateChild (ePlayGameParentType inEnum, Transform inGameObject, Transform inParent){
		
		Transform targetTrans = null;

		if ( inGameObject != null ) {
			targetTrans = inGameObject;
		} else {
			GameObject targetObj = new GameObject(inEnum.ToString());
			targetObj.transform.SetParent(inParent);
			targetTrans = targetObj.transform;
		}

		if ( parentTable.ContainsKey(inEnum) == false ) {
			parentTable.Add(inEnum, targetTrans);
		} else {
			parentTable[inEnum] = targetTrans;
		}

		return targetTrans;
	}
    
}
