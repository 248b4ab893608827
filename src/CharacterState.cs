/// <summary>
/// Names the movement states of a character, from idle to jumping.
/// </summary>
public enum CharacterState
{
	Idle,
	Walking,
	Trotting,
	Running,
	Jumping
}
