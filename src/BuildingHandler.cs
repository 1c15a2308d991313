/*
 * Fills a block with 20 buildings from random prefabs, spaced farther apart for a higher index,
 * and scatters bombs loaded from Resources above some of them.
 */
using UnityEngine;

public class BuildingHandler : MonoBehaviour {

	public GameObject[] prefabs;
	GameObject bomb;

	void Start() {
		
	}
	
	public void GenerateBuilding(int index){

		for (int i = 0; i < 20 ; i++) {

			GameObject building = Instantiate (prefabs [Random.Range (0, prefabs.Length)], transform, false);
			building.name = i + string.Empty;
			// Spacing is 15 + 10*index, so index 0 puts buildings at x = -15, 0, 15 and so on.
			building.transform.localPosition = new Vector3 ((15 + 10 * index)* (i- 1), building.transform.position.y + 1 , building.transform.position.z);

			if (bomb == null){
				bomb = Resources.Load ("bomb") as GameObject;



				if (bomb == null)
					Debug.Log ("Null");
			}
			// The chance grows with index: index 0 needs a roll of 6 to 9 (40%), index 4 needs 4
			// to 9 (60%).
			if (i > 0 && Random.Range (0, 10) > 5 - index/2) {
				GameObject obstacle = Instantiate (bomb, transform, false);
				GameObject obstacle1 = null;
				// One in four obstacles becomes type 1 and gets a second bomb 5 units away in a
				// random direction.
				if (Random.Range(0, 4) == 0){
					obstacle.GetComponent<OpponentObject>().SetType(1);
					obstacle1 = Instantiate (bomb, transform, false);
					
				}
				else{
					obstacle.GetComponent<OpponentObject>().SetType(0);
				}
				obstacle.transform.localPosition = new Vector3 ((15 + 10 * index)* (i- 1+ Random.Range(0.3f,0.6f)), Random.Range(5,35), building.transform.position.z);
				Vector3 u = Random.insideUnitCircle.normalized;
				if (obstacle1!= null){
					obstacle1.transform.localPosition = obstacle.transform.localPosition + u * 5;
				}

			}
		}
	}
}
