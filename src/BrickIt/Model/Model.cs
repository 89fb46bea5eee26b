namespace BrickIt.Model
{
    public enum BrickType
    {
        Empty = 0,
        Hard,
        Red,
        Yellow,
        Blue,
        Purple,
        Metal,
        GreenLight,
        GreenDark,
        LightRed,
        Explosive,
        Invisible
    }

    public enum State
    {
        Solid,
        Firey
    }

    /// <summary>
    /// In the order of Item.SetType, which is also the order of Texture2DController.ItemTex.
    /// </summary>
    public enum ItemType
    {
        SplitBall,
        Expand,
        Shrink,
        SpawnMultipleBalls,
        KillSelf,
        FastBall,
        MiniPaddle,
        ExtraLife,
        NextLevel,
        SlowBall,
        ShootFire,
        FireBall,
        BlowUpBricks
    }

    public enum DiamondType
    {
        Pink,
        Red,
        Green,
        Blue
    }

    public enum PaddleSize
    {
        Small,
        Normal,
        Large,
        Extralarge,
        Huge,
        Biggest
    }

    public enum GameDifficulty
    {
        Normal = 1
    }

    public enum Textfont
    {
        Menu,
        Title
    }

    /// <summary>
    /// One board from Content/Levels: Layer holds its tiles row by row.
    /// </summary>
    public struct Levels
    {
        public string Name;
        public string[] Layer;
    }
}
