/*
 * Runs a single rotate-and-swap picture puzzle: a grid of edge tiles is generated, cut into square
 * pieces, shuffled, and drawn from a pre-rendered image of the solved board. Initialize builds the
 * tile grid and pieces, LoadContent loads textures and renders that image, and then each frame the
 * input methods change the cursor, selection and rotation while drawBoard animates and draws the
 * result. The tile grid is shared: the edge between two neighbouring cells is one Tile, and each
 * piece keeps its own copies of its four edges so testBoard can check matches after shuffling.
 * saveBoard and loadBoard move the same state through the Saves store.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using GameStateManagement;

namespace snout
{
    class Board
    {
        #region singleton
        
        /// <summary>
        /// Created lazily on the first read of Instance, so no game state exists until then.
        /// </summary>
        private static Board instance = null;
        private static readonly object padlock = new object();
        public static Board Instance
        {
            get
            {
                // Holding the lock across both the null check and the creation stops two threads
                // from each building a Board.
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new Board();
                    }
                    return instance;
                }
            }
        }
        #endregion

        #region constants

        /// <summary>
        /// Slot count passed to TextureProvider, sized for the seven textures loaded in
        /// LoadContent.
        /// </summary>
        public const int NUM_TEXTURES = 7;

        /// <summary>
        /// Tile icons hold these values and drawTiles uses the icon directly as a texture index, so
        /// the icon values a tile can carry must stay within the loaded textures.
        /// </summary>
        public const int T_EMPTY = 255;
        public const int T_CURSOR = 0;
        public const int T_WALL = 1;
        public const int T_MONKEY = 2;
        public const int T_ZEBRA = 3;
        public const int T_HIPPO = 4;
        public const int T_PIG = 5;
        public const int T_CHEAT = 6;

        /// <summary>
        /// Pixel origin and size of the board area when it is not centred; iconWidth and iconHeight
        /// divide this 512-pixel area among the cells.
        /// </summary>
        public const int BOARD_TOP = 96;
        public const int BOARD_LEFT = 250;
        public const int BOARD_PIXELS_WIDTH = 512;
        public const int BOARD_PIXELS_HEIGHT = 512;
        public const int BOARD_WIDTH = 8;
        public const int BOARD_HEIGHT = 8;

        /// <summary>
        /// Size of a source icon; drawn at pieceScale it fills one cell, e.g. 128 * (4/8) = 64 =
        /// 512/8.
        /// </summary>
        public const int ICON_WIDTH = 128;
        public const int ICON_HEIGHT = 128;

        /// <summary>
        /// Rotation inputs must exceed this before a turn starts, and both must drop below it
        /// before the next turn is allowed.
        /// </summary>
        public const float FLIP_DEAD_ZONE = 0.8f;

        public const float SCALE_HIGH = 1.4f;
        public const float SCALE_LOW = 0.6f;
        public const float RAISED_SCALE = 1.1f;

        public const bool CENTER_BOARD = false;

        /// <summary>
        /// Quarter turns per second for both the piece and the cheat-view animation, so one turn
        /// takes 1/8 s.
        /// </summary>
        public const float CHEAT_ROTATION_SPEED = 8f;

        #endregion

        #region fields

        /// <summary>
        /// Both must be set before LoadContent or loadBoard, because setupBoard draws through them.
        /// </summary>
        public ScreenManager screenManager;
        public SpriteBatch spriteBatch;

        /// <summary>
        /// setupBoard draws the solved board into this target and keeps it as boardMap.
        /// </summary>
        public RenderTarget2D renderTarget;

        public bool centerBoard;

        /// <summary>
        /// Scale that makes a 128-pixel icon fill one cell, 4/boardWidth, e.g. 1.0 for a 4-wide
        /// board.
        /// </summary>
        public float pieceScale = 1f;
        /// <summary>
        /// Pulse offset added to the cursor scale, recomputed on every drawBoard call.
        /// </summary>
        public float cursorScale;

        /// <summary>
        /// Screen position of the centre of the top-left cell, since pieces and cursor are drawn
        /// with centre origins.
        /// </summary>
        public int boardTop;
        public int boardLeft;
        public int boardWidth = BOARD_WIDTH;
        public int boardHeight = BOARD_HEIGHT;
        /// <summary>
        /// Size of one cell in pixels, both on screen and inside boardMap.
        /// </summary>
        public float iconWidth = ICON_WIDTH;
        public float iconHeight = ICON_HEIGHT;
        /// <summary>
        /// Dimensions of the edge-tile grid that getTilePos uses as its row length.
        /// </summary>
        public int tileWidth = BOARD_WIDTH;
        public int tileHeight = BOARD_HEIGHT;

        public bool reenterScreen;

        public Texture2D boardMap;

        private Random rand = new Random();

        /// <summary>
        /// Edge-tile grid: the piece at cell (x, y) has its centre at tile (2x+1, 2y+1) and its
        /// four edges one tile away, so neighbours share the tile between them.
        /// </summary>
        public Tile[] tiles = null;
        /// <summary>
        /// Indexed by board slot; each Piece's position is the slot whose image it shows, and its
        /// rotation is in quarter turns 0 to 3.
        /// </summary>
        public Piece[] pieces = null;

        public int difficulty = 0;
        public int numMoves = 0;
        public float playTime = 0;
        public bool isWinner = false;
        public int numCheats = 0;
        private TextureProvider tProvider;

        /// <summary>
        /// Cursor cell, clamped to the board by moveCursor.
        /// </summary>
        public int xPos;
        public int yPos;

        /// <summary>
        /// Slot of the piece being carried, or -1 when nothing is held.
        /// </summary>
        private int selectedPiece = -1;

        /// <summary>
        /// Latch so one held direction moves the cursor only once, until a neutral input arrives.
        /// </summary>
        private bool moved = false;
        /// <summary>
        /// Latch so one held rotation input turns only one quarter.
        /// </summary>
        private bool flipped = false;

        private bool piecePickedUp = false;
        /// <summary>
        /// Last button state, so only the press edge picks up or drops.
        /// </summary>
        private ButtonState oldPieceSelectState = ButtonState.Released;

        /// <summary>
        /// Slot whose rotation is animating, or -1; drawBoard skips it in the normal loop and draws
        /// it at the animated angle.
        /// </summary>
        private int pieceRotationPos = -1;
        /// <summary>
        /// Animation target in quarter turns; it may briefly be 4 or -1 so the animation runs the
        /// short way across the 3/0 wrap.
        /// </summary>
        private float pieceRotation = 0;
        private float pieceCurrentRotation = 0;
        private bool pieceInRotation = false;
        private bool pieceRotateClockwise = false;

        /// <summary>
        /// While true the solved image is shown instead of the pieces, and cursor and piece input
        /// are ignored.
        /// </summary>
        public bool cheatShow = false;
        private ButtonState oldCheatShow = ButtonState.Released;


        /// <summary>
        /// Cheat-view rotation, animated the same way as pieceRotation and pieceCurrentRotation.
        /// </summary>
        private float cheatRotation = 0;
        private float cheatCurrentRotation = 0;
        private bool cheatInRotation = false;
        private bool cheatRotateClockwise = false;


        private Sounds sounds = Sounds.Instance;

        /// <summary>
        /// Save store; loadBoard reads the loaded data back from its sg field.
        /// </summary>
        public Saves saves = new Saves();

        #endregion

        /// <summary>
        /// Private constructor that guarantees that there is only 1 instance
        /// </summary>
        private Board()
        {

        }

        /// <summary>
        /// Clears all the variables in order to prepare for reset.
        /// </summary>
        public void clear()
        {
            // Board size, layout, scale and render objects are left alone, so loadBoard must set
            // them again after calling this.
            boardMap = null;

            tiles = null;
            pieces = null;

            difficulty = 0;
            numMoves = 0;
            playTime = 0;
            isWinner = false;
            numCheats = 0;

            xPos = 0;
            yPos = 0;

            moved = false;

            piecePickedUp = false;
            oldPieceSelectState = ButtonState.Released;

            pieceRotationPos = -1;
            pieceRotation = 0;
            pieceCurrentRotation = 0;
            pieceInRotation = false;
            pieceRotateClockwise = false;

            cheatShow = false;
            oldCheatShow = ButtonState.Released;

            cheatRotation = 0;
            cheatCurrentRotation = 0;
            cheatInRotation = false;
            cheatRotateClockwise = false;

            selectedPiece = -1;
        }

        /// <summary>
        /// Initialize the tiles and pieces for the new game.
        /// </summary>
        /// <param name="width">board width</param>
        /// <param name="height">board height</param>
        /// <param name="difficult">difficulty level (0 = easiest, 1 = harder)</param>
        public void Initialize(int width, int height, int difficult)
        {

            boardWidth = width;
            boardHeight = height;
            difficulty = difficult;
            // Worked numbers for width 4: pieceScale 1.0, iconWidth 512/4 = 128. The integer
            // division truncates, so width 6 gives 85-pixel cells.
            pieceScale = 4f / boardWidth;
            iconWidth = BOARD_PIXELS_WIDTH / boardWidth;
            iconHeight = BOARD_PIXELS_HEIGHT / boardHeight;

            // Only 2w+1 columns hold real edges, but generateTiles writes up to column 2w+2 and
            // drawTiles reads column 2w+1, so 4 extra columns are added; width 4 gives 12.
            tileWidth = boardWidth * 2 + BOARD_WIDTH / 2;
            tileHeight = boardHeight * 2 + BOARD_HEIGHT / 2;

            // Centred layout places the board around the point (640, 360).
            if (centerBoard)
            {
                boardTop = 360 - (int)(iconWidth * boardWidth / 2f + iconWidth / 2f);
                boardLeft = 640 - (int)(iconHeight * boardHeight / 2f);
            }
            else
            {
                // Adds half a cell because pieces are drawn with centre origins, so
                // boardLeft/boardTop mark the first cell's centre.
                boardTop = BOARD_TOP + (int)iconHeight / 2;
                boardLeft = BOARD_LEFT + (int)iconWidth / 2;
            }

            // The texture provider is created here, so LoadContent and drawing must come after
            // Initialize.
            tProvider = new TextureProvider(NUM_TEXTURES);
            pieces = new Piece[boardWidth * boardHeight];

            // Each piece starts in its own slot, so position equals index until shufflePieces
            // runs.
            for (int i = 0; i < boardWidth * boardHeight; i++)
                pieces[i] = new Piece(i);

            tiles = new Tile[tileWidth * tileHeight];
            // Every grid cell gets a Tile before generateTiles and clearTile write into them in
            // place.
            for (int i = 0; i < tileWidth; i++)
                for (int j = 0; j < tileHeight; j++)
                    tiles[getTilePos(i, j)] = new Tile();

            // Order matters: pieces copy their edges from the generated grid by slot index, so
            // filling must follow generation and come before the shuffle.
            generateTiles();
            fillPiecesWithTiles();
            shufflePieces();
        }

        /// <summary>
        /// Draws the tiles onto the render target and keeps the result as the board map.
        /// </summary>
        private void setupBoard()
        {
            screenManager.GraphicsDevice.SetRenderTarget(renderTarget);
            // Cleared to transparent so the gaps between tile icons show whatever lies behind when
            // pieces are cut from the map.
            screenManager.GraphicsDevice.Clear(new Color(0, 0, 0, 0));

            spriteBatch.Begin();

            drawTiles(spriteBatch);

            spriteBatch.End();

            // The back buffer must be bound again before the render target is read as a texture.
            screenManager.GraphicsDevice.SetRenderTarget(null);

            // boardMap refers to the render target itself, so calling setupBoard again redraws the
            // same texture in place.
            boardMap = renderTarget;
        }

        /// <summary>
        /// Load the textures and the board map
        /// </summary>
        /// <param name="theContentManager"></param>
        public void LoadContent(ContentManager theContentManager)
        {
            // All textures must be loaded before setupBoard, because drawTiles looks them up by
            // tile icon.
            tProvider.LoadTexture(theContentManager, TextureProvider.T_CURSOR, @"icons//cursor");
            tProvider.LoadTexture(theContentManager, TextureProvider.T_WALL, @"icons//wall_128");
            tProvider.LoadTexture(theContentManager, TextureProvider.T_MONKEY, @"icons//monkey2_128");
            tProvider.LoadTexture(theContentManager, TextureProvider.T_ZEBRA, @"icons//zebra_128");
            tProvider.LoadTexture(theContentManager, TextureProvider.T_HIPPO, @"icons//hippo_128");
            tProvider.LoadTexture(theContentManager, TextureProvider.T_PIG, @"icons//cat_128");
            tProvider.LoadTexture(theContentManager, TextureProvider.T_CHEAT, @"icons//cheat");

            setupBoard();
        }

        /// <summary>
        /// Layout fields such as boardTop and pieceScale are not stored; loadBoard recomputes them
        /// from the saved sizes.
        /// </summary>
        public void saveBoard(PlayerIndex playerIndex, string slot)
        {
            Saves.SaveGameData data = new Saves.SaveGameData();
            
            data.boardWidth = boardWidth;
            data.boardHeight = boardHeight;
            data.iconWidth = iconWidth;
            data.iconHeight = iconHeight;
            data.tileWidth = tileWidth;
            data.tileHeight = tileHeight;

            // Array.Copy on reference-type arrays copies references, so the saved data points at
            // the same Tile and Piece objects as the live board.
            Tile[] tempTiles = new Tile[tiles.Length];
            Array.Copy(tiles, tempTiles, tiles.Length);
            data.tiles = tempTiles;

            Piece[] tempPieces = new Piece[pieces.Length];
            Array.Copy(pieces, tempPieces, pieces.Length);
            data.pieces = tempPieces;

            data.difficulty = difficulty;
            data.numMoves = numMoves;
            data.playTime = playTime;
            data.isWinner = isWinner;
            data.numCheats = numCheats;

            saves.doSave(playerIndex, data, slot);
        }

        public void loadBoard(PlayerIndex playerIndex, string slot)
        {
            // doLoad fills saves.sg, which is read right after.
            saves.doLoad(playerIndex, slot);

            Saves.SaveGameData data = saves.sg;

            // A boardHeight of -1 means nothing was loaded, and the current game is left
            // untouched.
            if (data.boardHeight > -1)
            {
                // Clearing first drops the old game's selection, cursor, animation and cheat state
                // before the saved values go in.
                clear();

                boardWidth = saves.sg.boardWidth;
                boardHeight = saves.sg.boardHeight;
                iconWidth = saves.sg.iconWidth;
                iconHeight = saves.sg.iconHeight;
                tileWidth = saves.sg.tileWidth;
                tileHeight = saves.sg.tileHeight;

                Console.WriteLine("tileWidth :" + tileWidth);
                Console.WriteLine("tileHeight :" + tileHeight);

                // Copies exactly tileWidth*tileHeight tiles, so the saved grid must be at least
                // that long.
                Tile[] tl = new Tile[tileWidth * tileHeight];
                Array.Copy(data.tiles, tl, tileWidth * tileHeight);

                tiles = tl;
                pieces = data.pieces;

                difficulty = data.difficulty;
                numMoves = data.numMoves;
                playTime = data.playTime;
                isWinner = data.isWinner;
                numCheats = data.numCheats;

                // Same layout rule as Initialize, so a loaded board sits where a new one of that
                // size would.
                if (centerBoard)
                {
                    boardTop = 360 - (int)(iconWidth * boardWidth / 2f + iconWidth / 2f);
                    boardLeft = 640 - (int)(iconHeight * boardHeight / 2f);
                }
                else
                {
                    boardTop = BOARD_TOP + (int)iconHeight / 2;
                    boardLeft = BOARD_LEFT + (int)iconWidth / 2;
                }
                pieceScale = 4f/boardWidth;

                // Re-renders the solved image from the loaded tiles; it uses tProvider, so
                // textures must already be loaded by an earlier Initialize and LoadContent.
                setupBoard();
            }
            else
            {
                Console.WriteLine("sg.boardHeight == -1");
            }
        }

        public void setBoardMap(Texture2D map)
        {
            boardMap = map;
        }

        public void drawCheat(SpriteBatch spriteBatch)
        {
            // Draws the whole solved map centred in the 512-pixel area and rotated about its
            // middle; for width 4, boardLeft 314 + 256 - 64 = 506 = BOARD_LEFT + 256.
            spriteBatch.Draw(boardMap, new Vector2(boardLeft + ((BOARD_PIXELS_WIDTH)/2)-iconWidth/2, boardTop + ((BOARD_PIXELS_WIDTH) / 2)-iconHeight/2),
                null, Color.White, MathHelper.ToRadians(cheatCurrentRotation * 90), new Vector2(((BOARD_PIXELS_WIDTH) / 2), ((BOARD_PIXELS_WIDTH) / 2)), 1,
                SpriteEffects.None, 1);
        }

        /// <summary>
        /// Stops at the first piece that does not match; only a full pass marks the game won.
        /// </summary>
        public bool testBoard()
        {
            for (int i = 0; i < boardWidth * boardHeight; i++)
                if (!testPiece(i))
                    return false;
            // Only clear resets isWinner, which then blocks cursor, piece and cheat input.
            isWinner = true;
            return true;
        }

        /// <summary>
        /// Checks all four sides of the piece in slot pos against the neighbour's facing side, or
        /// against a fresh Tile past the board edge.
        /// </summary>
        public bool testPiece(int pos)
        {
            int xPos = pos % boardWidth;
            int yPos = pos / boardWidth;

            // Stands in for the neighbour on any side that lies outside the board.
            Tile outsideTile = new Tile();
            Piece p = pieces[pos];
            Tile pTile = null;

            // Side order is 0 top, 1 left, 2 bottom, 3 right, the same order getTileForPiece uses.
            for (int i = 0; i < 4; i++)
            {
                // Index of this piece's own edge that now faces side i, e.g. rotation 1 on side 0
                // picks edge 1.
                int nRot = (p.rotation + i)%4;
                int prot = 0;
                if (i == 0)
                {
                    if (yPos-1 < 0)
                    {
                        pTile = outsideTile;
                    }
                    else
                    {
                        Piece p2 = pieces[getPos(xPos, yPos-1)];
                        // The neighbour above faces back with its side 2 (bottom), found with the
                        // same rotation offset.
                        int ti = (p2.rotation + 2)%4;
                        prot = p2.rotation;
                        pTile = p2.tiles[ti];

                    }
                }
                else if (i == 1)
                {
                    if (xPos-1 < 0)
                    {
                        pTile = outsideTile;
                    }
                    else
                    {
                        Piece p2 = pieces[getPos(xPos-1, yPos)];
                        // The left neighbour faces back with its side 3 (right).
                        int ti = (p2.rotation + 3)%4;
                        prot = p2.rotation;
                        pTile = p2.tiles[ti];
                    }
                }
                else if (i == 2)
                {
                    if (yPos+1 >= boardHeight)
                    {
                        pTile = outsideTile;
                    }
                    else
                    {
                        Piece p2 = pieces[getPos(xPos, yPos+1)];
                        // The neighbour below faces back with its side 0 (top).
                        int ti = p2.rotation;
                        prot = p2.rotation;
                        pTile = p2.tiles[ti];
                    }
                }
                else if (i == 3)
                {
                    if (xPos+1 >= boardWidth)
                    {
                        pTile = outsideTile;
                    }
                    else
                    {
                        Piece p2 = pieces[getPos(xPos+1, yPos)];
                        // The right neighbour faces back with its side 1 (left).
                        int ti = (p2.rotation + 1)%4;
                        prot = p2.rotation;
                        pTile = p2.tiles[ti];
                    }
                }

                // One failed side fails the whole piece.
                if (!compareTile(pos, i, p.tiles[nRot], pTile, p.rotation, prot))
                    return false;
            }

            return true;
        }

        public bool compareTile(int pos, int i, Tile ta, Tile tile, int rot, int prot)
        {
            // A missing neighbour tile never matches.
            if (tile == null)
                return false;

            // Two walls match no matter how they are flipped, rotated or flagged.
            if (ta.icon == T_WALL && ta.icon == tile.icon)
                return true;


            // Otherwise the icon and both flip flags must be equal.
            if (ta.icon != tile.icon)
                return false;

            else if (ta.flipVertical != tile.flipVertical)
                return false;
            else if (ta.flipHorizontal != tile.flipHorizontal)
                return false;

            // Each tile's own rotation is added to its piece's rotation to get the picture's
            // orientation on screen.
            int facing = (ta.rotation + rot) % 4;
            int otherFacing = (tile.rotation + prot) % 4;

            // The two halves must face the same way and have opposite top flags, since one edge
            // picture is split between two pieces; two copies of the same half never match.
            if (facing != otherFacing)
                return false;

            else if (ta.top == tile.top)
                return false;

            // Passed icon, flip, orientation and half checks.
            return true;
        }

        /// <summary>
        /// Example for width 4, pos 5: cell (1, 1), centre tile (3, 3); side 3 gives tile (4, 3),
        /// the same tile as side 1 of pos 6.
        /// </summary>
        public Tile getTileForPiece(int pos, int tilePos)
        {
            int xPos = pos % boardWidth;
            int yPos = pos / boardWidth;

            int tx = (xPos * 2) + 1;
            int ty = (yPos * 2) + 1;

            if (tilePos == 0)
                ty -= 1;
            else if (tilePos == 1)
                tx -= 1;
            else if (tilePos == 2)
                ty += 1;
            else if (tilePos == 3)
                tx += 1;

            // Returns a copy so the per-piece top flag set later does not change the shared grid
            // tile or the neighbour's copy.
            Tile t = new Tile();
            copyTile(t, tiles[getTilePos(tx, ty)]);

            return t;
        }

        /// <summary>
        /// Copies the four edge tiles from the grid and marks which half of each split picture this
        /// piece holds.
        /// </summary>
        public void fillPieceTiles(int pos)
        {
            Piece piece = pieces[pos];

            for (int i = 0; i < 4; i++)
            {
                piece.tiles[i] = getTileForPiece(pos, i);
                int ti = piece.tiles[i].rotation;
                // For every tile rotation, side 0 gets the opposite flag of side 2 and side 1 the
                // opposite of side 3, so two solved neighbours always carry opposite flags.
                if (i == 0)
                {
                    switch (ti)
                    {
                        case 0: piece.tiles[i].top = false;
                            break;
                        case 1: piece.tiles[i].top = false;
                            break;
                        case 2: piece.tiles[i].top = true;
                            break;
                        case 3: piece.tiles[i].top = true;
                            break;
                    }
                }
                else if (i == 1)
                {
                    switch (ti)
                    {
                        case 0: piece.tiles[i].top = true;
                            break;
                        case 1: piece.tiles[i].top = false;
                            break;
                        case 2: piece.tiles[i].top = false;
                            break;
                        case 3: piece.tiles[i].top = true;
                            break;
                    }
                }
                else if (i == 2)
                {
                    switch (ti)
                    {
                        case 0: piece.tiles[i].top = true;
                            break;
                        case 1: piece.tiles[i].top = true;
                            break;
                        case 2: piece.tiles[i].top = false;
                            break;
                        case 3: piece.tiles[i].top = false;
                            break;
                    }
                }
                else if (i == 3)
                {
                    switch (ti)
                    {
                        case 0: piece.tiles[i].top = false;
                            break;
                        case 1: piece.tiles[i].top = true;
                            break;
                        case 2: piece.tiles[i].top = true;
                            break;
                        case 3: piece.tiles[i].top = false;
                            break;
                    }
                }

            }
        }

        /// <summary>
        /// Must run while pieces are still in their home slots, since each piece takes the edges of
        /// the slot it sits in.
        /// </summary>
        public void fillPiecesWithTiles()
        {
            for (int i = 0; i < boardWidth * boardHeight; i++)
                fillPieceTiles(i);
        }

        /// <summary>
        /// Draws the image of home slot tile, cut from boardMap, at board slot pos, rotated by
        /// rotation degrees.
        /// </summary>
        public void drawPiece(SpriteBatch spriteBatch, int pos, int tile, float rotation, bool raised)
        {
            float xPos = (pos % boardWidth);
            float yPos = (pos / boardWidth);

            // Cell offset from the first cell's centre; with the centre origin used below, the
            // piece lands centred in its cell.
            int bx = (int)(xPos * iconWidth);
            int by = (int)(yPos * iconHeight);

            int ax = boardLeft + bx;
            int ay = boardTop + by;

            // Source rectangle is the home cell inside the solved map, e.g. tile 6 on width 4 maps
            // to (256, 128).
            float tx = ((tile % boardWidth) * iconWidth);
            float ty = ((tile / boardWidth) * iconHeight);

            float scale = 1f;
            // A carried piece is drawn 10% larger.
            if (raised)
                scale *= RAISED_SCALE;

            spriteBatch.Draw(boardMap, new Vector2(ax, ay),
                new Rectangle((int)tx, (int)ty, (int)iconWidth, (int)iconHeight), Color.White,
                MathHelper.ToRadians(rotation), new Vector2(iconWidth / 2, iconHeight / 2), scale, SpriteEffects.None, 1);
        }

        public void drawPieceXY(SpriteBatch spriteBatch, int xpos, int ypos, bool raised)
        {
            // Row length is fixed at BOARD_WIDTH rather than boardWidth.
            int pos = ypos * BOARD_WIDTH + xpos;

            Piece piece = pieces[pos];

            int tile = piece.position;
            float rotation = piece.rotation;

            int bx = (int)(xpos * iconWidth);
            int by = (int)(ypos * iconHeight);

            int ax = boardLeft + bx;
            int ay = boardTop + by;

            float tx = iconWidth / 2;
            float ty = iconHeight;

            float scale = 1f;
            if (raised)
                scale *= RAISED_SCALE;

            spriteBatch.Draw(boardMap, new Vector2(ax, ay),
                new Rectangle((int)tx, (int)ty, (int)iconWidth, (int)iconHeight), Color.White,
                MathHelper.ToRadians(rotation), new Vector2(iconWidth / 2, iconHeight / 2), scale, SpriteEffects.None, 1);
        }

        /// <summary>
        /// Draws the cursor centred on cell (xpos, ypos) with scale plus the pulsing cursorScale,
        /// at alpha 220.
        /// </summary>
        public void drawCursor(SpriteBatch spriteBatch, int xpos, int ypos, float rotation, float scale)
        {
            int bx = (int)(xpos * iconWidth);
            int by = (int)(ypos * iconHeight);

            int ax = boardLeft + bx;
            int ay = boardTop + by;

            spriteBatch.Draw(tProvider.Textures[TextureProvider.T_CURSOR], new Vector2(ax, ay), new Rectangle(0, 0, 
                tProvider.Textures[TextureProvider.T_CURSOR].Width, tProvider.Textures[TextureProvider.T_WALL].Height), new Color(255, 255,
                255, 220), MathHelper.ToRadians(rotation), new Vector2(ICON_WIDTH/2, ICON_HEIGHT/2), scale + (cursorScale), SpriteEffects.None, 0);
        }

        /// <summary>
        /// Draws the wall texture at 1.8 times the piece scale under a carried piece;
        /// ICON_WIDTH*scale equals the cell width, e.g. 128 * 1.0 for width 4.
        /// </summary>
        public void drawShadow(SpriteBatch spriteBatch, int xPos, int yPos, float rotation, float scale)
        {
            int bx = (int)(xPos * ICON_WIDTH * scale);
            int by = (int)(yPos * ICON_HEIGHT * scale);

            int ax = boardLeft + bx;
            int ay = boardTop + by;

            spriteBatch.Draw(tProvider.Textures[TextureProvider.T_WALL], new Vector2(ax, ay), 
                new Rectangle(0, 0, tProvider.Textures[TextureProvider.T_WALL].Width, tProvider.Textures[TextureProvider.T_WALL].Height), new Color(255, 255,
                255, 200), MathHelper.ToRadians(rotation), new Vector2(ICON_WIDTH/2, ICON_HEIGHT/2),
                scale*1.8f, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Frames the board with halves of the wall texture: the top half above the top row, the
        /// bottom half below the last row, the left half left of the first column and the right
        /// half right of the last column.
        /// </summary>
        public void drawWall(SpriteBatch spriteBatch, float scale)
        {
            for (int i = 0; i < boardWidth; i++)
            {
                int x = (int)(i * iconWidth);
                int y = (int)(boardHeight * iconHeight);

                int ax = boardLeft + x;
                int ay = boardTop;

                // Bottom strip sits half a cell past the last row, whose centre is boardTop +
                // (boardHeight-1)*iconHeight.
                int ay2 = boardTop + y + (int)(iconHeight/2);

                spriteBatch.Draw(tProvider.Textures[TextureProvider.T_WALL], new Vector2(ax, ay),
                    new Rectangle(0, 0, tProvider.Textures[TextureProvider.T_WALL].Width, tProvider.Textures[TextureProvider.T_WALL].Height / 2), Color.White,
                    0, new Vector2(ICON_WIDTH / 2, ICON_HEIGHT), scale, SpriteEffects.None, 0);

                spriteBatch.Draw(tProvider.Textures[TextureProvider.T_WALL], new Vector2(ax, ay2),
                    new Rectangle(0, tProvider.Textures[TextureProvider.T_WALL].Height / 2, tProvider.Textures[TextureProvider.T_WALL].Width, tProvider.Textures[TextureProvider.T_WALL].Height / 2), Color.White,
                    0, new Vector2(ICON_WIDTH / 2, ICON_HEIGHT), scale, SpriteEffects.None, 0);

                int y2 = (int)(i * iconHeight);
                int x2 = (int)(boardWidth * iconWidth);

                ax = boardLeft;
                ay = boardTop + y2;

                int ax2 = boardLeft + x2 + (int)(iconWidth/2);

                spriteBatch.Draw(tProvider.Textures[TextureProvider.T_WALL], new Vector2(ax, ay),
                    new Rectangle(0, 0, tProvider.Textures[TextureProvider.T_WALL].Width / 2, tProvider.Textures[TextureProvider.T_WALL].Height), Color.White,
                    0, new Vector2(ICON_WIDTH, ICON_HEIGHT / 2), scale, SpriteEffects.None, 0);

                spriteBatch.Draw(tProvider.Textures[TextureProvider.T_WALL], new Vector2(ax2, ay),
                    new Rectangle(tProvider.Textures[TextureProvider.T_WALL].Width / 2, 0, tProvider.Textures[TextureProvider.T_WALL].Width / 2, tProvider.Textures[TextureProvider.T_WALL].Height), Color.White,
                    0, new Vector2(ICON_WIDTH, ICON_HEIGHT / 2), scale, SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// Advances the rotation animations, then draws the walls and either the cheat view or the
        /// pieces, carried piece and cursor.
        /// </summary>
        public void drawBoard(SpriteBatch spriteBatch, GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            double globalTime = gameTime.TotalGameTime.TotalSeconds;

            // The piece animation advances by elapsed time on every call, even while the cheat
            // view is shown.
            if (pieceInRotation)
            {
                if (pieceRotateClockwise)
                {
                    // Clockwise from 3 to 0: the target becomes 4 so the angle climbs 3 to 4 (270
                    // to 360 degrees) instead of turning back.
                    if (pieceRotation == 0)
                        pieceRotation = 4;
                    pieceCurrentRotation += (elapsed * CHEAT_ROTATION_SPEED);
                    // At 60 frames a second each frame adds about 0.133, so the turn ends after 8
                    // frames, clamped to the target.
                    if (pieceCurrentRotation > pieceRotation)
                    {
                        pieceCurrentRotation = pieceRotation;
                        pieceRotationPos = -1;
                        pieceInRotation = false;
                    }
                }
                else
                {
                    // Counter-clockwise from 0 to 3: the target becomes -1 so the angle falls 0 to
                    // -1.
                    if (pieceRotation == 3)
                        pieceRotation = -1;
                    pieceCurrentRotation -= (elapsed * CHEAT_ROTATION_SPEED);
                    if (pieceCurrentRotation < pieceRotation)
                    {
                        pieceCurrentRotation = pieceRotation;
                        pieceRotationPos = -1;
                        pieceInRotation = false;
                    }
                }
            }
            else
            {
                // After the animation the temporary 4 or -1 target is folded back into 0 to 3.
                if (pieceRotation == 4)
                    pieceRotation = 0;
                else if (pieceRotation == -1)
                    pieceRotation = 3;
            }

            // Pulses between -0.2 and +0.2 with a period of about 1.05 s.
            cursorScale = (float)(Math.Sin(globalTime*6))*0.2f;

            drawWall(spriteBatch, pieceScale);
            
            // The cheat view replaces all pieces and the cursor for this frame.
            if (cheatShow)
            {
                
                if (cheatInRotation)
                {
                    if (cheatRotateClockwise)
                    {
                        if (cheatRotation == 0)
                            cheatRotation = 4;
                        cheatCurrentRotation += (elapsed * CHEAT_ROTATION_SPEED);
                        if (cheatCurrentRotation > cheatRotation)
                        {
                            cheatCurrentRotation = cheatRotation;
                            cheatInRotation = false;
                        }
                    }
                    else
                    {
                        if (cheatRotation == 3)
                            cheatRotation = -1;
                        cheatCurrentRotation -= (elapsed * CHEAT_ROTATION_SPEED);
                        if (cheatCurrentRotation < cheatRotation)
                        {
                            cheatCurrentRotation = cheatRotation;
                            cheatInRotation = false;
                        }
                    }
                }
                else
                {
                    if (cheatRotation == 4)
                        cheatRotation = 0;
                    else if (cheatRotation == -1)
                        cheatRotation = 3;
                }

                drawCheat(spriteBatch);

                // Overlays the cheat texture at half opacity at a fixed screen point.
                spriteBatch.Draw(tProvider.Textures[TextureProvider.T_CHEAT], new Vector2(200, 400), null,
                    new Color(255, 255, 255, 128), 0,
                    Vector2.Zero, 1, SpriteEffects.None, 1);
                
                return;
            }
            else
            {
                // Draws every piece in its slot except the carried one and the one being animated,
                // so a carried piece's slot looks empty.
                for (int i = 0; i < boardWidth * boardHeight; i++)
                    if (selectedPiece != i && i != pieceRotationPos)
                        drawPiece(spriteBatch, i, pieces[i].position, pieces[i].rotation * 90, false);
                // An unheld piece being turned is drawn in its own slot at the animated angle.
                if (pieceInRotation && (selectedPiece < 0))
                    drawPiece(spriteBatch, pieceRotationPos, pieces[pieceRotationPos].position,
                        pieceCurrentRotation * 90, false);

                // A carried piece is drawn raised over the cursor cell with its shadow below it,
                // and the cursor drawn on top.
                if (selectedPiece > -1)
                {
                    if (pieceInRotation)
                    {
                        drawShadow(spriteBatch, xPos, yPos, (pieceCurrentRotation * 90) + 45, (pieceScale));
                        drawPiece(spriteBatch, getPos(), pieces[selectedPiece].position,
                            pieceCurrentRotation * 90, true);
                    }
                    else
                    {
                        drawShadow(spriteBatch, xPos, yPos, 45, (pieceScale));
                        drawPiece(spriteBatch, getPos(), pieces[selectedPiece].position,
                            pieces[selectedPiece].rotation * 90, true);
                    }

                    drawCursor(spriteBatch, xPos, yPos, 0, (pieceScale));
                }
                else
                {
                    // With nothing carried, the cursor is hidden once the puzzle is won.
                    if(!isWinner)
                        drawCursor(spriteBatch, xPos, yPos, 0, (pieceScale));
                }
            }
        }

        /// <summary>
        /// Gives the piece in each slot a random rotation, then swaps it with a random slot.
        /// </summary>
        public void shufflePieces()
        {
            for (int i = 0; i < boardWidth * boardHeight; i++)
            {
                pieces[i].rotation = rand.Next(4);
                swapPieces(i, rand.Next(boardWidth * boardHeight));
            }
        }

        /// <summary>
        /// Swaps references only; from equal to to leaves the array unchanged.
        /// </summary>
        public void swapPieces(int from, int to)
        {
            Piece temp = pieces[from];
            pieces[from] = pieces[to];
            pieces[to] = temp;
        }

        /// <summary>
        /// Fills the vertical edges (even columns, odd rows) and horizontal edges (odd columns,
        /// even rows) with random pictures, then turns the bottom row and right column into walls.
        /// </summary>
        public void generateTiles()
        {
            for (int j = 0; j <= boardWidth; j++)
            {
                for (int i = 1; i < boardHeight * 2; i += 2)
                {
                    // For j = 0 the first vertical edge is column 2 and the first horizontal edge
                    // column 1; column 0 and row 0 are never written here.
                    int bx2 = (j * 2) + 2;
                    int bx1 = (j * 2) + 1;

                    generateRandomTile(tiles[getTilePos(bx2, i)], difficulty, rand);
                    generateRandomTile(tiles[getTilePos(bx1, i + 1)], difficulty, rand);
                }
            }

            // Row 2*boardHeight is the bottom border and column 2*boardWidth the right border.
            for (int i = 0; i < (boardWidth * 2); i++)
                clearTile(tiles[getTilePos(i, boardHeight * 2)]);
            for (int i = 0; i < (boardHeight * 2); i++)
                clearTile(tiles[getTilePos((boardWidth * 2), i)]);
        }

        /// <summary>
        /// Renders every edge tile into the solved map; each icon is centred on the border between
        /// two cells, so half of it shows in each piece.
        /// </summary>
        public void drawTiles(SpriteBatch spriteBatch)
        {
            for (int j = 0; j <= boardWidth; j++)
            {
                for (int i = 0; i <= boardHeight * 2; i += 2)
                {
                    // Horizontal edges (odd column, even row) are drawn at the middle of a cell's
                    // top border, vertical edges (even column, odd row) at the middle of its left
                    // border.
                    int bx2 = (j * 2) + 1;
                    int bx1 = (j * 2);

                    SpriteEffects sp = SpriteEffects.None;
                    SpriteEffects sp2 = SpriteEffects.None;

                    if (tiles[getTilePos(bx2, i)].flipHorizontal)
                        sp |= SpriteEffects.FlipHorizontally;
                    if (tiles[getTilePos(bx2, i)].flipVertical)
                        sp |= SpriteEffects.FlipVertically;

                    if (tiles[getTilePos(bx1, i + 1)].flipHorizontal)
                        sp2 |= SpriteEffects.FlipHorizontally;
                    if (tiles[getTilePos(bx1, i + 1)].flipVertical)
                        sp2 |= SpriteEffects.FlipVertically;

                    // Tile (2j+1, i) lands at ((j+0.5)*iconWidth, (i/2)*iconHeight); the tile's
                    // quarter turns become degrees.
                    spriteBatch.Draw(tProvider.Textures[tiles[getTilePos(bx2, i)].icon],
                        new Vector2((j * iconWidth) + iconWidth / 2, i * (iconHeight / 2)), null, Color.White,
                        MathHelper.ToRadians(tiles[getTilePos(bx2, i)].rotation * 90), new Vector2(ICON_WIDTH/2, ICON_HEIGHT/2), pieceScale, sp, 1);

                    spriteBatch.Draw(tProvider.Textures[tiles[getTilePos(bx1, i + 1)].icon],
                        new Vector2((j * iconWidth), (i + 1) * (iconHeight / 2)), null, Color.White,
                        MathHelper.ToRadians(tiles[getTilePos(bx1, i + 1)].rotation * 90), new Vector2(ICON_WIDTH/2, ICON_HEIGHT/2), pieceScale, sp2, 1);
                }
            }
        }

        #region coordinate conversions

        /// <summary>
        /// Slot index under the cursor, row-major by boardWidth.
        /// </summary>
        private int getPos()
        {
            return ((yPos * boardWidth) + xPos);
        }

        private int getPos(int xPos, int yPos)
        {
            return ((yPos * boardWidth) + xPos);
        }

        /// <summary>
        /// Row-major by tileWidth, not boardWidth.
        /// </summary>
        private int getTilePos(int xPos, int yPos)
        {
            return ((yPos * tileWidth) + xPos);
        }

        #endregion

        /// <summary>
        /// Moves the cursor one step in direction (x, y), ignored during the cheat view or after a
        /// win.
        /// </summary>
        public void moveCursor(int x, int y)
        {
            if (cheatShow)
                return;
            if (isWinner)
                return;
            // A neutral (0, 0) input releases the latch; any other input while latched is ignored.
            if (moved)
            {
                if (x == 0 && y == 0)
                    moved = false;
            }
            if (!moved)
            {
                if (!((x == 0) && (y == 0)))
                {
                    xPos += x;
                    yPos += y;
                    // Clamps to the board, e.g. xPos 3 plus 1 on width 4 stays 3; the click sound
                    // still plays.
                    if (xPos < 0)
                        xPos = 0;
                    if (xPos >= boardWidth)
                        xPos = boardWidth - 1;
                    if (yPos < 0)
                        yPos = 0;
                    if (yPos >= boardHeight)
                        yPos = boardHeight - 1;
                    sounds.cursorClick();
                    moved = true;
                }
            }
        }

        /// <summary>
        /// Turns a piece or the cheat view by a quarter when either input passes FLIP_DEAD_ZONE: rl
        /// counter-clockwise, rr clockwise.
        /// </summary>
        public void rotatePiece(float rl, float rr)
        {
            if (isWinner)
                return;

            int pos = getPos();

            // The latch only releases when both inputs are low and the cheat view has stopped
            // turning.
            if (rl < FLIP_DEAD_ZONE && rr < FLIP_DEAD_ZONE && !cheatInRotation)
                flipped = false;
            if (flipped)
                return;
            else if (cheatInRotation)
                return;

            if (rl > FLIP_DEAD_ZONE || rr > FLIP_DEAD_ZONE)
            {
                // In the cheat view only the view turns; numMoves is not counted.
                if (cheatShow)
                {
                    cheatInRotation = true;
                    cheatCurrentRotation = cheatRotation;
                    // rl must be strictly larger, so equal inputs above the threshold turn
                    // clockwise.
                    if (rl > rr)
                    {
                        sounds.rotateLeft();
                        cheatRotateClockwise = false;
                        cheatRotation--;
                        if (cheatRotation < 0)
                        {
                            cheatRotation = 3;
                        }
                        flipped = true;
                    }
                    else
                    {
                        sounds.rotateRight();
                        cheatRotateClockwise = true;
                        cheatRotation++;
                        if (cheatRotation > 3)
                        {
                            cheatRotation = 0;
                        }
                        flipped = true;
                    }

                    return;
                }

                // A carried piece is turned instead of the one under the cursor.
                if (selectedPiece > -1)
                    pos = selectedPiece;
                pieceInRotation = true;
                

                // The animation starts from the stored rotation, even if an earlier turn was still
                // animating.
                pieceCurrentRotation = pieces[pos].rotation;

                if (rl > rr)
                {
                    sounds.rotateLeft();
                    pieceRotationPos = pos;
                    pieceRotateClockwise = false;
                    pieces[pos].rotation--;
                    if (pieces[pos].rotation < 0)
                    {
                        pieces[pos].rotation = 3;
                    }
                    flipped = true;
                    numMoves++;
                    // The stored rotation is already final; pieceRotation only drives the
                    // animation drawn by drawBoard.
                    pieceRotation = pieces[pos].rotation;
                }
                else
                {
                    sounds.rotateRight();
                    pieceRotationPos = pos;
                    pieceRotateClockwise = true;
                    pieces[pos].rotation++;
                    if (pieces[pos].rotation > 3)
                    {
                        pieces[pos].rotation = 0;
                    }
                    flipped = true;
                    numMoves++;
                    pieceRotation = pieces[pos].rotation;
                }
            }
        }

        /// <summary>
        /// The first press picks up the piece under the cursor and the second drops it, swapping it
        /// with the cursor slot.
        /// </summary>
        public void pickDropPiece(ButtonState buttonState)
        {
            if (cheatShow)
                return;
            if (isWinner)
                return;
            // Acts only on the press edge, so holding the button does nothing more.
            if (buttonState == ButtonState.Pressed && buttonState != oldPieceSelectState)
            {
                if (!piecePickedUp)
                {
                    piecePickedUp = true;
                    // The piece stays in its slot; only its index is stored until the drop.
                    selectedPiece = getPos();
                    sounds.cursorPickup();
                }
                else
                {
                    piecePickedUp = false;
                    // Dropping on the same slot swaps it with itself, yet still counts a move.
                    swapPieces(selectedPiece, getPos());
                    selectedPiece = -1;
                    sounds.cursorDrop();
                    numMoves++;
                }
            }
            oldPieceSelectState = buttonState;
        }

        /// <summary>
        /// Each press toggles the solved-image view; it can no longer be opened after a win.
        /// </summary>
        public void toggleCheatShow(ButtonState buttonState)
        {
            if (isWinner)
                return;

            if (buttonState == ButtonState.Pressed &&
                buttonState != oldCheatShow)
            {
                if (!cheatShow)
                {
                    cheatShow = true;
                    sounds.startCheatSnd();
                    // Only opening the view is counted as a cheat.
                    numCheats++;
                }
                else
                {
                    cheatShow = false;
                    sounds.stopCheatSnd();
                }
            }

            oldCheatShow = buttonState;
        }

        #region tile functions

        /// <summary>
        /// Resets the tile to a plain wall with no rotation, flips or top flag.
        /// </summary>
        public void clearTile(Tile t)
        {
            t.icon = T_WALL;
            t.rotation = 0;
            t.flipVertical = false;
            t.flipHorizontal = false;
            t.top = false;
        }

        /// <summary>
        /// Copies every field from t into ta; the first argument is the target.
        /// </summary>
        public void copyTile(Tile ta, Tile t)
        {
            ta.icon = t.icon;
            ta.rotation = t.rotation;
            ta.flipVertical = t.flipVertical;
            ta.flipHorizontal = t.flipHorizontal;
            ta.top = t.top;
        }

        public void generateRandomTile(Tile ta, int difficulty, Random rand)
        {
            // rand.Next(4) gives 0 to 3, so the icon is one of the four pictures T_MONKEY to
            // T_PIG.
            ta.icon = (rand.Next(4)) + T_MONKEY;
            ta.rotation = 0;
            ta.flipVertical = false;
            ta.flipHorizontal = false;

            // Only difficulty above 0 adds a random quarter turn to the picture; flips are always
            // left off.
            if (difficulty > 0)
                ta.rotation = (rand.Next(4));
        }

        #endregion
    }
}
