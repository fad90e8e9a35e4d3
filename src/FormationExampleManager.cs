/*
 * Each Space press spawns a follower at the formation object's pose and attaches it to that
 * formation.
 */
using UnityEngine;

public class FormationExampleManager : MonoBehaviour {
    public AISteering_DynamicFormation formation;

    public GameObject followers;
    public GameObject formationObject;

    void Start () {
        // Replaces any inspector value with the component found on formationObject.
        formation = formationObject.GetComponent<AISteering_DynamicFormation>();
	}
	
	void Update ()
	{

	    if (Input.GetKeyDown(KeyCode.Space))
	    {
	        GameObject clone = Instantiate(followers, formationObject.transform.position, formationObject.transform.rotation);

	        clone.GetComponent<AISteering_FollowDynamicFormation>()
	            .SetFormationLeader(formationObject);
	    }
	}

    void OnGUI()
    {
        // The on-screen labels tell the player that a mouse click sets the move target and Space
        // releases formation followers.
        GUILayout.Label("1.点击鼠标设置移动目标");
        GUILayout.Label("2.点击空格键释放阵型跟随舰");
    }
}
