// The namespace that GameManager imports (using SkillBuff;). Nothing of the game lives in it:
// BuffAttr and the other buff types are in the global namespace, where their callers use them
// without this using, so the namespace is only declared here.
namespace SkillBuff
{
}
