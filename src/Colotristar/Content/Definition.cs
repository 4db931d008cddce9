namespace Colotristar.Content
{
    /// <summary>
    /// Keys of the textures and models that Manager loads. Each name is also the asset's file name
    /// under Content\Textures or Content\Models.
    /// </summary>
    public class Definition
    {
        public enum Texture { Splitter, BuyPitch, TimeWarning, Intro, Controls }

        public enum Model { Undefined, Star1, Star2, Star3, Star4, Board }
    }
}
