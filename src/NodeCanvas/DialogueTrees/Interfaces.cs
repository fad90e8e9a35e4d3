using UnityEngine;


namespace NodeCanvas.DialogueTrees {

	///Implement this interface on objects that can act as dialogue actors.
	public interface IDialogueActor {
		/// <summary>
		/// name and transform match Component members, so a MonoBehaviour satisfies both without
		/// extra code.
		/// </summary>
		string name{get;}
		Texture2D portrait {get;}
		Sprite portraitSprite {get;}
		Color dialogueColor {get;}			
		Vector3 dialoguePosition {get;}
		Transform transform {get;}
	}

	///Solely used by OnStatementNode. Implement it on statement containers.
	public interface IStatement {
		string text{get;}
		AudioClip audio {get;}
		string meta {get;}
	}
}
