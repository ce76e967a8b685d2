/*
 * Serializable list of shader texture property names, plus an Other entry.
 */
namespace GARRITIX
{
    [System.Serializable]
    public enum CommonShaderProperties
    {
        _MainTex,
        _BumpMap,
        _Cube,
        _DecalTex,
        _Detail,
        _ParallaxMap,
        Other
    }
}
