namespace Alrovia.Service.Navigation
{
    /// <summary>
    /// One lane at the next turn
    /// </summary>
    public class LaneAssist
    {
        public TurnType LaneTurnType { get; set; }
        public bool IsLaneInRoute { get; set; }
    }
}
