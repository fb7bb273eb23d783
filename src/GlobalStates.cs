using UnityEngine;

public class GlobalStates {

	// PlayerPrefs keys
	public const string totalDeathsString = "totalDeaths";
	public const string bestScoreString = "bestScore";

	// names SmartPool gives its items
	public const string groundBlock_clone = "groundBlock_clone";
	public const string stock = "_stock";

	// name prefixes, and the ground's layer
	public const string EnemyString = "Enemy";
	public const string CrazyMonsterString = "CrazyMonster";
	public const string GroundString = "Ground";

	// animator parameters
	public const string GroundedString = "Grounded";
	public const string isRunnningString = "isRunning";
	public const string isDashingString = "isDashing";
	public const string isJumpingString = "isJumping";
	public const string secondJumpString = "secondJump";
	public const string isJumpAttackString = "isJumpAttack";
	public const string isAttack2String = "isAttack2";
	public const string vSpeedString = "vSpeed";

	// Play Games
	public const string leaderBoardsID = "YOUR_LEADERBOARD_ID";
	public const string ach1 = "YOUR_ACHIEVEMENT_30_ID";
	public const string ach2 = "YOUR_ACHIEVEMENT_100_ID";
	public const string ach3 = "YOUR_ACHIEVEMENT_300_ID";
	public const string ach4 = "YOUR_ACHIEVEMENT_500_ID";
	public const string ach5 = "YOUR_ACHIEVEMENT_1000_ID";
}
