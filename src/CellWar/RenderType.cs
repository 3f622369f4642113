/*
 * Render and server-check kinds are numbered from one, so zero matches none.
 */
namespace CellWar
{
    public enum RenderType
    {
        Normal = 1,//正常实体，可以与服务器数据做校验
        Delay = 2,//延迟诞生的临时实体，与服务器基本无交互，可以单向校验
        Hide = 3,//隐藏实体，不检不渲染，单独管理
        AlwaysRender = 4,//局外实体，服务器无数据，不检只显示
    }
}
