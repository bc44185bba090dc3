/*
 * Defines two integer enums, each with a zero-valued None member that is the default for an unset
 * field.
 */
namespace Common.Models.ConfigGame
{
    public enum EPokerRoomType
    {
        None = 0,
        /// <summary>
        /// Values are non-contiguous, so casting any other integer gives an unnamed value.
        /// </summary>
        Room1 = 1000,
        Room2 = 5000,
        Room3 = 10000,
        Room4 = 50000,
        Room5 = 100000,
        Room6 = 200000,
        Room7 = 500000,
        Room8 = 2000000,
        Room9 = 5000000
    }

    public enum ETourType
    {
        None = 0,
        Room1 = 1,
        Room2 = 2,
        Room3 = 3,
        Room4 = 4,
        Room5 = 5,
    }
}
