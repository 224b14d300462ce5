// Stand-in for the GameUp SDK (GameUpSDK): only imported by OutOfMovesMenu, so the namespace is empty.
namespace GameUpSDK
{
}
