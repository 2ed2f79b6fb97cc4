namespace CarRacing.engine
{
    /// <summary>
    /// Names the two sides of the road, left and right.
    /// </summary>
    public enum RoadSideEnum
    {
        Left, Right
    }
}
