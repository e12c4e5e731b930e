using System.Collections.Generic;

/// <summary>
/// Holds an actor's states by name and runs the active one.
/// </summary>
public class StateMachine
{
	private Dictionary<string, State> _states = new Dictionary<string, State>();
	private State _activeState;
	private string _activeStateName = string.Empty;

	/// <summary>
	/// Adds a state, replacing any state already registered under that name.
	/// </summary>
	public void AddState(string stateName, State state)
	{
		state.machine = this;
		_states[stateName] = state;
	}

	/// <summary>
	/// Exits the active state and enters the named one. A name with no state registered is still
	/// taken as the active name, with nothing to run.
	/// </summary>
	public void ChangeState(string stateName, params object[] args)
	{
		if (_activeState != null)
		{
			_activeState.Exit();
		}
		_activeStateName = stateName;
		_states.TryGetValue(stateName, out _activeState);
		if (_activeState != null)
		{
			_activeState.Enter(args);
		}
	}

	public void Update()
	{
		if (_activeState != null)
		{
			_activeState.Update();
		}
	}

	public void LateUpdate()
	{
		if (_activeState != null)
		{
			_activeState.LateUpdate();
		}
	}

	public string activeStateName
	{
		get { return _activeStateName; }
	}
}
