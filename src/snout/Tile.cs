namespace snout
{
    /// <summary>
    /// Plain data for one board cell; only icon has a non-default starting value.
    /// </summary>
    public class Tile
    {
        // 0 for background
        // 1 for flipped backgrouund
        // 2 for cap
        // 3 for cap
        // 4 for cap
        // 5 for target
        public int rotation;
        public int icon = Board.T_WALL;
        public bool flipVertical;
        public bool flipHorizontal;
        public bool top;
    }
}
