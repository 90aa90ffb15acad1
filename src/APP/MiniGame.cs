
// 小游戏的命名空间（NetConnection 引用它，目前其中没有类型）
namespace APP.MiniGame
{
}
