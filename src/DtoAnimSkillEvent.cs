/*
 * Inspector row type of the skill animation event lists in AnimEventHero/AnimEventHero2. The lists are
 * declared but no entry is read, so the row holds nothing.
 */
[System.Serializable]
public class DtoAnimSkillEvent
{
}
