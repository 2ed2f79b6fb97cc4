namespace CarRacing.engine
{
    /// <summary>
    /// Seven lanes from left to right; SmallObstacle maps each to a starting x.
    /// </summary>
    public enum RoadPositionEnum
    {
        Left1, Left2, Left3, Center, Right1, Right2, Right3
    }
}
