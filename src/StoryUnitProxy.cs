/// <summary>
/// Derives from CombatUnitProxy without adding or overriding any members.
/// </summary>
public class StoryUnitProxy : CombatUnitProxy 
{
    
}
