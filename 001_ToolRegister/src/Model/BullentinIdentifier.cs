namespace ToolRegister.Model
{

    //NOTE:
    //Please dont change the BullentinIdentifier when you have data on the table.
    //This table ([BullentinBoardIdentifier]) is being populated by the developer only.same goes for the enum.That is to
    //make sure we sync the data on both tables. Also when refering the enum in the code, always use the "EnumNam" instead 
    //of the values because you never can tell if the identifier"s value has changed.
    public enum BullentinIdentifier
    {
        /// <summary>
        /// Values must match [BullentinBoardIdentifier] rows; numbering starts at 1, so default 0
        /// matches no member.
        /// </summary>
        Lost = 1,
        Stolen = 2,
        Found = 3
    }
}
