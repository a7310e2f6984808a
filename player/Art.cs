// Placeholder art: the Resources folders the game loads its art and sounds from give blank
// placeholders named after their paths; inspector sprites are blank sprites named after their role.
using UnityEngine;

namespace Player
{
	static class Art
	{
		public static void Register()
		{
			foreach (string folder in new[] { "SpiritSprites", "SkinSprites", "TicketSprites", "MissionIcons", "StoreIcons", "AtlasFonts" })
				Resources.RegisterArt(folder, typeof(Sprite));
			Resources.RegisterArt("Audio", typeof(AudioClip));
			Resources.RegisterArt("Sounds", typeof(AudioClip));
		}

		public static Sprite Sprite(string name)
		{
			return new Sprite { name = name };
		}
	}
}
