namespace NodeCanvas {
	/// <summary>
	/// Values follow declaration order, Failure = 0 through Error = 4. default(Status) is Failure,
	/// and reordering changes any stored number.
	/// </summary>
	public enum Status {Failure, Success, Running, Resting, Error}
}

namespace NodeCanvas.Framework {

	///Implemented by components that have nested graphs or other components that have those
	public interface IGraphAssignable {
		/// <summary>
		/// Setter and getter both exist, so the assigned graph can be replaced at runtime.
		/// </summary>
		Graph nestedGraph{get;set;}
		Graph[] GetInstances();
	}

	///Implemented by components that have blackboard parameters not directly assigned as fields.
	///Good example is FSM Condition attributes.
	public interface ISubParametersContainer {
		BBParameter[] GetIncludeParseParameters();
	}
}
