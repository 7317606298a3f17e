namespace ToolRegister.Model
{
    //NOTE:
    //Please dont change the InMailType identifier values when you have data on the table.
    //This table ([InMailType]) is being populated by the developer only. same goes for the enum.That is to
    //make sure we sync the data on both tables. Also when refering the enum in the code, always use the "EnumName" instead 
    //of the values because you never can tell if the identifier"s value has changed.
    public enum InMailType
    {
        /// <summary>
        /// Values mirror [InMailType] rows; 0, the enum default, names no member, so an unset value
        /// stands out.
        /// </summary>
        ToolFound = 1,
        NewUser = 2,
        Lost = 3,
        ToolDodgy = 4
    }
}
