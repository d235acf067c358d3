namespace N_Skills {
    /// <summary>
    /// Empty class in the N_Skills namespace; BelviriaSkill imports the namespace but does not use
    /// this class.
    /// </summary>
    public class C_Skill {
    }
}
