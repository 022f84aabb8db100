/// <summary>
/// Named choices the code switches on: the buff a bonus starts, whether a block falls by itself, a
/// moving platform's axis, and the miner's message, whose member name is shown as its text.
/// </summary>
public enum EBuffBonus
{
    PotionSlowTime,
    PotionFastTime,
    PotionConfuse,
    PotionInvisibility,
    Snowflake,
}

public enum AutoFallType
{
    None,
    FallWhenVisible,
}

public enum EMovingDirection
{
    UpDown,
    LeftRight,
}

public enum BeardyMessageType
{
    TUTORIAL_STEP_ONE,
    TUTORIAL_STEP_TWO,
    TUTORIAL_STEP_THREE,
    TUTORIAL_STEP_FOUR,
    CHOOSE_LEVEL_TUTORIAL,
    WINTER_LEVEL_TUTORIAL,
    RE_ENTERS_LEVEL_TUTORIAL,
    STONE_CUBE_TUTORIAL,
}
