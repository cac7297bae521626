namespace snout
{
    /// <summary>
    /// One square of the board. position is the cell it belongs to when solved (and so the part
    /// of the board map it shows), rotation its quarter-turns, tiles its four edge tiles in the
    /// order top, left, bottom, right.
    /// </summary>
    public class Piece
    {
        public int position;
        public int rotation;
        public Tile[] tiles = new Tile[4];

        /// <summary>
        /// For reading a saved game back.
        /// </summary>
        public Piece()
        {
        }

        public Piece(int position)
        {
            this.position = position;
        }
    }
}
