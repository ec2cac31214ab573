/*
 * Grows the object's horizontal scale by a fixed step each frame and hits each enemy in the shared
 * enemy list at most once, when it falls inside the growing ring. Damage falls off linearly with
 * distance, and the object destroys itself once it reaches its maximum radius. Init must run
 * before the first Update, because Init creates the hit list.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShockwaveScript : MonoBehaviour {

	float pMaxRadius = 1;
	float pCurrentRadius;
	float pSpeed = 1;
	float pDamage = 1;
	List<EnemyBaseScript> pEnemyList;
	
	public void Init(float aRadius, float aSpeed, float aDamage)
	{
		pMaxRadius = aRadius;
		pSpeed = aSpeed;
		pDamage = aDamage;
		pCurrentRadius = 0;

		pEnemyList = new List<EnemyBaseScript>();
	}
	
	// Update is called once per frame
	void Update () {
		
		// The growth is per frame and does not use Time.deltaTime.
		pCurrentRadius+= pSpeed;
		
		Vector3 aNewScale = new Vector3(pCurrentRadius ,3, pCurrentRadius ); 
		gameObject.transform.localScale = aNewScale;
		
		foreach(EnemyBaseScript currentEnemy in GameData.enemyList)
		{
			
			float distance = Vector3.Distance(currentEnemy.transform.position, gameObject.transform.position);
			// Example: with damage 10 and a max radius of 4, an enemy at distance 1 takes
			// 10*(1-0.25)=7.5.
			float tTempDamage = pDamage *(1-(distance/ pMaxRadius));
			
			// The test uses half of the scale value. The hit list makes sure each enemy is hit by
			// this shockwave only once.
			if(distance <= pCurrentRadius*0.5f && pEnemyList.Contains(currentEnemy) == false)
			{
				pEnemyList.Add(currentEnemy);
				currentEnemy.hitByShockwave = true;
				currentEnemy.AttemptHit(false, 1, tTempDamage);
			}
		}
		
		if(pCurrentRadius >= pMaxRadius){
			
			Destroy(gameObject);
			
		}
		
	}
	
}
