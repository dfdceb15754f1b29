public enum SoundTypeEnum
{
	Music,
	Effect,
	Voice
}
