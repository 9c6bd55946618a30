// Stand-in for Unity's Material, Shader, Texture, Texture2D and Sprite: assets that only hold what scripts set on them.
namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        public Shader shader;
    }

    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Sprite : Object
    {
    }
}
