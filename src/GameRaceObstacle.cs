/*
 * Puts obstacles on the Obstacle layer, so the racer's line casts find them, except Bone, Finish
 * and None.
 */
using UnityEngine;

public class GameRaceObstacle : MonoBehaviour {

    public static System.Action<GameObstacleId, GameObject> onTriggerPuppy;

	public GameObstacleId mObstacleId;

    void Start(){
		if(mObstacleId != GameObstacleId.Bone &&
            mObstacleId != GameObstacleId.Finish &&
           mObstacleId != GameObstacleId.None){
			gameObject.layer = LayerMask.NameToLayer("Obstacle");
		}

        
    }

    
    /// <summary>
    /// Only a Player-tagged collider raises the static onTriggerPuppy, which all obstacles share,
    /// with this id and object.
    /// </summary>
    void OnTriggerEnter(Collider other){
        Debug.LogWarning("GameRaceObstacle --> OnTriggerEnter --> collider tag is: " + other.tag + "-----"+ mObstacleId);
        if (other.tag != "Player")
            return;
        
        if (onTriggerPuppy != null)
            onTriggerPuppy(mObstacleId, gameObject );
    }
}
