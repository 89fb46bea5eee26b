using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BrickIt.Model;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace BrickIt.Controllers
{
    /// <summary>
    /// Reads the level list from Content/settings.txt and each level's layout from
    /// Content/Levels/&lt;name&gt;.txt.
    /// </summary>
    public class LoadController
    {
        private int _dataType;
        private Levels[] _levels;
        private int _tileID;

        public LoadController()
        {
        }

        public List<Levels> GetLevels()
        {
            return _levels.ToList();
        }

        public void InitializeLevels()
        {
            int levels = 0;
            // Only the first 99 names are kept.
            string[] levelNames = new string[99];

            using (Stream stream = TitleContainer.OpenStream("Content/settings.txt"))
            {
                using (var str = new StreamReader(stream))
                {
                    string data = string.Empty;
                    while (data != null)
                    {
                        data = str.ReadLine();

                        // Blank lines and lines starting with "/" or "[" are skipped. Each other
                        // line names one level, and its position becomes the level index.
                        if (!string.IsNullOrEmpty(data) && (!data.StartsWith("/") && !data.StartsWith("[")))
                        {
                            if (levels < levelNames.Length)
                            {
                                // Lowercased because it is used as the file name.
                                levelNames[levels] = data.ToLower();
                                levels++;
                            }
                        }
                    }
                }
            }

            var levelArray = new Levels[levels];

            for (int i = 0; i < levels; i++)
            {
                ParseLevel(levelNames[i], i, levelArray);
            }
            _levels = levelArray;
        }

        private void ParseLevel(string levelName, int levelID, Levels[] levelArray)
        {
            string fileName = string.Format("Content/Levels/{0}.txt", levelName);
            using (Stream stream = TitleContainer.OpenStream(fileName))
            {
                using (var str = new StreamReader(stream))
                {
                    string data = string.Empty;
                    while (data != null)
                    {
                        data = str.ReadLine();
                        if (data != null) data = data.Trim();

                        if ((data != null && !string.IsNullOrEmpty(data)) && !data.StartsWith("/"))
                        {
                            if (data.ToLower() == "[levelinfo]")
                            {
                                // _dataType is an instance field, so until a section header is
                                // read it keeps the value left by the previous level file.
                                _dataType = 1;
                            } 
                            else if (data.ToLower() == "[mainlayer]")
                            {
                                _dataType = 2;
                                // For each [mainlayer] section, tiles fill Layer in file order
                                // from index 0.
                                _tileID = 0;
                            }
                            else if (_dataType == 1)
                            {
                                data.ToLower();
                                data.Trim();
                                // Recognised keys are "size" and "name", in any case. Any other key is
                                // ignored.
                                var strSplits = data.Split('=');

                                switch (strSplits[0].ToLower())
                                {
                                    case "size":
                                        var sizeXY = strSplits[1].Split(',');

                                        int xMax = Convert.ToInt32(sizeXY[0]);
                                        int yMax = Convert.ToInt32(sizeXY[1]);
                                        // "size=X,Y" allocates X*Y tiles. For example, size=10,8
                                        // gives 80 slots.
                                        levelArray[levelID].Layer = new string[xMax * yMax];
                                        break;
                                    case "name":
                                        levelArray[levelID].Name = strSplits[1].Trim();
                                        break;
                                }
                            }
                            else if ((_dataType == 2) && (levelArray[levelID].Layer != null))
                            {
                                // Tile lines are stored only after "size" has allocated Layer, so
                                // "size" must come before [mainlayer] in the file.
                                CreateLevelArray(data, _dataType, levelID, levelArray);
                            }
                        }
                    }
                }
            }
        }

        private void CreateLevelArray(string strData, int type, int levelID, Levels[] levelArray)
        {
            // Each comma-separated value takes the next slot. The tile count must not exceed the
            // X*Y from "size", or the index runs past the array.
            var strTiles = strData.Split(',');
            foreach (string strTile in strTiles)
            {
                if (strTile != null)
                {
                    switch (type)
                    {
                        case 2:
                            levelArray[levelID].Layer[_tileID] = strTile.Trim();
                            break;
                    }
                    _tileID++;
                }
            }
        }
    }
}


namespace BrickIt.Model
{
    /// <summary>
    /// Progress record for one level on one difficulty. The parameterless constructor lets
    /// XmlSerializer create it.
    /// </summary>
    public class CompletedLevels
    {
        public int Level;
        public int Wins;
        public GameDifficulty GameDifficulty;

        public CompletedLevels(int level, int wins, GameDifficulty gameDifficulty)
        {
            Level = level;
            GameDifficulty = gameDifficulty;
            Wins = wins;
        }

        public CompletedLevels()
        {
        }
    }

    public class HighScore
    {
        public HighScore()
        {
        }

        public HighScore(float totalPoints, string name)
        {
            Score = totalPoints;
            UserName = name;
        }

        public string UserName { get; set; }

        public float Score { get; set; }
    }

    internal sealed class MenuEntry
    {
        public readonly string Text;
        private float _selectionFade;

        public MenuEntry(string text)
        {
            Text = text;
        }
    }

    public class ParticleExplosion
    {
        public float _alpha;
        public float _blue;
        public float _green;
        public Texture2D _particleTex;
        public Vector2 _position;
        public float _red;
        public float _scale;
        public Vector2 _velocity;

        public bool IsDone;

        public ParticleExplosion()
        {
            IsDone = false;
        }

        public void SetParticleExplosion(float alpha, float blue, float green, Texture2D particleTex, Vector2 position, float red, float scale, Vector2 velocity)
        {
            _alpha = alpha;
            _blue = blue;
            _green = green;
            _particleTex = particleTex;
            _position = position;
            _red = red;
            _scale = scale;
            _velocity = velocity;
        }
    }

    internal class PlayerIndexEventArgs : EventArgs
    {
        public PlayerIndexEventArgs()
        {
        }
    }

    public class PlayerInfo
    {
        public int Lives;
        public uint Score;
        public int LivesUsed;

        public PlayerInfo(int totalLives)
        {
            LivesUsed = 0;
            Score = 0;
            Lives = totalLives;
        }

        /// <summary>
        /// Lives is the total granted. For example, 3 with 1 used leaves 2.
        /// </summary>
        public int LivesLeft()
        {
            return Lives - LivesUsed;
        }
    }

    public class Settings
    {
        public bool SoundEnabled = true;
    }
}


namespace BrickIt.Controllers
{
    /// <summary>
    /// Animates a burst of _amount particles using caller-owned parallel arrays. Each array must
    /// hold at least that many elements (6 by default).
    /// </summary>
    internal class ParticleExplosionController
    {
        private const float MinSpeed = 0.7f;
        private float[] _alpha;
        private float[] _blue;
        private float[] _green;
        private Texture2D _particleTex;
        private Vector2[] _position;
        private float[] _red;
        private float[] _scale;
        private int _seed;
        private Vector2[] _velocity;

        public ParticleExplosionController(Vector2[] position, Vector2[] velocity, float[] scale, float[] red,
                                           float[] green, float[] blue, float[] alpha)
        {
            _position = position;
            _velocity = velocity;
            _scale = scale;
            _red = red;
            _green = green;
            _blue = blue;
            _alpha = alpha;
        }

        private int _amount = 6;
        private RandomRGB _randomRgb;
        private Vector2 _center;
        private float _scaleFactor = 0.5f;
        private float _speedDecay = 0.98f;

        private int _particlesLeft;

        private System.Random _randomClass;
        private Rectangle _rect;
        private Point _screenSize;
        private Vector2 _spawnLocation;
        private int _timeBeforeFading;

        public bool BEnabled;
        private Color _myColor;


        public void LoadParticleExplosionController(Vector2 location, int r1, int r2, int g1, int g2, int b1, int b2,
                                                    float newScale, float newSpeedDecay, float newScaleFactor,
                                                    Point screensize, int seed, Texture2D skin)
        {

            _spawnLocation = location;
            _seed = seed;

            _particleTex = skin;
            // _randomRgb is a struct field, so its members can be set directly without creating it
            // first.
            _randomRgb.RedMin = r1;
            _randomRgb.RedMax = r2;
            _randomRgb.GreenMin = g1;
            _randomRgb.GreenMax = g2;
            _randomRgb.BlueMin = b1;
            _randomRgb.BlueMax = b2;

            _speedDecay = newSpeedDecay;
            _scaleFactor = newScaleFactor;
            _screenSize = screensize;
            // Fading begins only after 40 updates.
            _timeBeforeFading = 40;
            Spawn(_randomRgb, newScale);
        }

        private void Spawn(RandomRGB thisRGB, float newScale)
        {
            // Seeding from _seed means the same seed always gives the same burst.
            _randomClass = new System.Random(_seed);
            for (int i = 0; i < _amount; i++)
            {
                // The upper bound of Next is exclusive, so each axis gets a value from -5.00 to
                // 4.99 in steps of 0.01.
                _velocity[i].X = Convert.ToSingle(_randomClass.Next(-500, 500))/100;
                _velocity[i].Y = Convert.ToSingle(_randomClass.Next(-500, 500))/100;

                // Particles start one velocity step away from the spawn point.
                _position[i].X = _spawnLocation.X + _velocity[i].X;
                _position[i].Y = _spawnLocation.Y + _velocity[i].Y;
                _scale[i] = newScale;
                _alpha[i] = 1;

                // Colour bounds are hundredths. For example, 50 and 100 give 0.50 to 0.99, which
                // is the 0 to 1 range that Color takes as floats.
                _red[i] = _randomClass.Next(thisRGB.RedMin, thisRGB.RedMax);
                _green[i] = _randomClass.Next(thisRGB.GreenMin, thisRGB.GreenMax);
                _blue[i] = _randomClass.Next(thisRGB.BlueMin, thisRGB.BlueMax);

                if (_red[i] > 0)
                {
                    _red[i] = _red[i]/100;
                }
                if (_green[i] > 0)
                {
                    _green[i] = _green[i]/100;
                }
                if (_blue[i] > 0)
                {
                    _blue[i] = _blue[i]/100;
                }

                // Stays false when _amount is zero.
                BEnabled = true;
            }
        }

        public void Update()
        {
            if (BEnabled)
            {
                _timeBeforeFading--;
                for (int i = 0; i < _amount; i++)
                {
                    // If the next step would leave the screen, the axis is reversed and the
                    // position is pinned to that edge before moving.
                    if ((_position[i].X + _velocity[i].X < 0) || (_position[i].X + _velocity[i].X > _screenSize.X))
                    {
                        _velocity[i].X *= -1;
                    }
                    if ((_position[i].Y + _velocity[i].Y < 0) || (_position[i].Y + _velocity[i].Y > _screenSize.Y))
                    {
                        _velocity[i].Y *= -1;
                    }

                    if (_position[i].X + _velocity[i].X < 0)
                    {
                        _position[i].X = 0;
                    }
                    else if (_position[i].X + _velocity[i].X > GamePage.BaseScreenSize.X)
                    {
                        _position[i].X = _screenSize.X;
                    }
                    if (_position[i].Y + _velocity[i].Y < 0)
                    {
                        _position[i].Y = 0;
                    }
                    else if (_position[i].Y + _velocity[i].Y > GamePage.BaseScreenSize.Y)
                    {
                        _position[i].Y = _screenSize.Y;
                    }


                    _position[i] = Vector2.Add(_position[i], _velocity[i]);
                    // Scale shrinks geometrically. With a factor of 0.5 it halves on each update.
                    _scale[i] *= _scaleFactor;

                    //Apply drag
                    ApplyDrag(i);
                }
            }
        }

        private void ApplyDrag(int particleID)
        {
            // Once both axes are within ±MinSpeed, the particle stops slowing, and Draw neither shows
            // nor counts it. With a decay of 0.98, a speed of 5 drops to MinSpeed after about 98 updates.
            if ((_velocity[particleID].X > MinSpeed) || (_velocity[particleID].X < -MinSpeed) ||
                (_velocity[particleID].Y > MinSpeed) || (_velocity[particleID].Y < -MinSpeed))
            {
                _velocity[particleID].X *= _speedDecay;
                _velocity[particleID].Y *= _speedDecay;
            }
        }

        public void Draw(SpriteBatch spriteBatch, bool bGamePaused)
        {
            // Sizes are read from the texture on the first draw, so _particleTex must be set by
            // then.
            if (_rect.Width == 0)
            {
                _rect.Width = _particleTex.Width;
                _rect.Height = _particleTex.Height;
                // The division is done on integers before conversion, so a 15x15 texture gives an
                // origin of 7,7.
                _center.X = _rect.Width/2;
                _center.Y = _rect.Height/2;
            }

            if (BEnabled)
            {
                _particlesLeft = 0;
                for (int i = 0; i < _amount; i++)
                {
                    if ((_velocity[i].X > MinSpeed) || (_velocity[i].X < -MinSpeed) || (_velocity[i].Y > MinSpeed) ||
                        (_velocity[i].Y < -MinSpeed))
                    {
                        // Fading runs in Draw rather than Update, and it stops while paused. At
                        // 0.04 per draw, alpha goes from 1 to 0 in 25 draws.
                        if (!bGamePaused && _timeBeforeFading <= 0)
                        {
                            _alpha[i] -= 0.04f;
                        }
                        _myColor = new Color(_red[i], _green[i], _blue[i], _alpha[i]);
                        spriteBatch.Draw(_particleTex, _position[i], _myColor, 0, _center, _scale[i], SpriteEffects.None,
                                         0);

                        _particlesLeft++;
                    }
                }

                // The burst disables itself once no particle is still moving fast enough.
                if (_particlesLeft == 0)
                {
                    Destroy();
                }
            }
        }

        private void Destroy()
        {
            BEnabled = false;
        }

        private struct RandomRGB
        {
            public int BlueMax;
            public int BlueMin;
            public int GreenMax;
            public int GreenMin;
            public int RedMax;
            public int RedMin;
        }
    }

    public static class Texture2DController
    {
        public static Texture2D[] BallTex;
        public static Texture2D[] BrickTex;
        public static Texture2D[] ItemTex;
        public static Texture2D[] Diamonds;
        public static Texture2D[] ParticleTex;
        public static Texture2D ShootFire;
        public static Texture2D[] PaddleTex;

        public static void LoadContent(ContentManager content)
        {
            BallTex = new Texture2D[2];
            BallTex[0] = content.Load<Texture2D>("textures\\ball");
            BallTex[1] = content.Load<Texture2D>("textures\\fireball");
            ShootFire = content.Load<Texture2D>("textures\\fire");
            BrickTex = new Texture2D[12];
            // The loop starts at 1, so BrickTex[0] stays null and each index matches its file
            // number. Names are zero-padded to two digits, as in brick01 and brick11.
            for (int i = 1; i < BrickTex.Length; i++)
            {
                if (i < 10)
                {
                    BrickTex[i] = content.Load<Texture2D>("textures\\brick0" + i.ToString());
                }
                else
                {
                    BrickTex[i] = content.Load<Texture2D>("textures\\brick" + i.ToString());
                }
            }
            ItemTex = new Texture2D[13];
            for (int i = 0; i < ItemTex.Length; i++)
            {
                if (i < 10)
                {
                    // Loads files item00 to item12.
                    ItemTex[i] = content.Load<Texture2D>("textures\\item0" + i.ToString());
                }
                else
                {
                    ItemTex[i] = content.Load<Texture2D>("textures\\item" + i.ToString());
                }
            }
            ParticleTex = new Texture2D[4];
            for (int i = 0; i < ParticleTex.Length; i++)
            {
                ParticleTex[i] = content.Load<Texture2D>("textures\\particle0" + i.ToString());
            }
            Diamonds = new Texture2D[4];
            for (int i = 0; i < Diamonds.Length; i++)
            {
                Diamonds[i] = content.Load<Texture2D>("textures\\diamond0" + i.ToString());
            }

            PaddleTex = new Texture2D[6];
            // Index order runs from the smallest paddle to the largest.
            PaddleTex[0] = content.Load<Texture2D>("textures\\paddle_small");
            PaddleTex[1] = content.Load<Texture2D>("textures\\paddle_normal");
            PaddleTex[2] = content.Load<Texture2D>("textures\\paddle_large");
            PaddleTex[3] = content.Load<Texture2D>("textures\\paddle_extralarge");
            PaddleTex[4] = content.Load<Texture2D>("textures\\paddle_huge");
            PaddleTex[5] = content.Load<Texture2D>("textures\\paddle_biggest");
        }
    }
}

internal class DrawSpriteCall
{
    public Texture2D Texture2D;
    public Vector2 Position;
    public Vector4 Color;
    public Vector2 Origin;
    public SpriteEffects SpriteEffects;

    public DrawSpriteCall()
    {
    }

    public DrawSpriteCall(Texture2D texture2D, Vector2 position, Vector4 color, Vector2 origin,
                          SpriteEffects spriteEffects)
    {
        Texture2D = texture2D;
        Position = position;
        Color = color;
        Origin = origin;
        SpriteEffects = spriteEffects;
    }
}

internal class DrawStringCall
{
    private readonly SpriteFont font;
    private readonly Vector4 color;
    private readonly Vector2 position;
    private readonly string value;

    public DrawStringCall(SpriteFont font, string value, Vector2 position, Vector4 color)
    {
        this.font = font;
        this.value = value;
        this.position = position;
        this.color = color;
    }

    public SpriteFont Font
    {
        get { return font; }
    }

    public Vector2 Position
    {
        get { return position; }
    }

    public string Value
    {
        get { return value; }
    }

    public Vector4 Color
    {
        get { return color; }
    }
}

/// <summary>
/// The first instance claims _instance and survives scene loads. A later instance destroys its own
/// object without replacing it.
/// </summary>
public class GameMusic : UnityEngine.MonoBehaviour
{
    private static GameMusic _instance;

    public static GameMusic GetInstance()
    {
        return _instance;
    }

    private void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
