public static class GameConstants
{
    public static int HouseNo;                                       // Index in Door of the door that the door button opens
}
