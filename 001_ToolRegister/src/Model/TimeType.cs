namespace ToolRegister.Model
{
    //Mark entire data nature
    public enum TimeType
    {
        OnlyDate = 1,
        /// <summary>
        /// Implicitly 2, and DateAndTime 3; inserting a member shifts them.
        /// </summary>
        OnlyTime,
        DateAndTime
    }
}
