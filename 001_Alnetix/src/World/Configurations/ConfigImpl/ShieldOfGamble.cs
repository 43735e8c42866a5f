/*
 * Alters each shot that hits the wearer using a roll from RandomHelper.Random(100). A roll below 5
 * returns double damage. A roll from 5 to 9 applies triple damage to the receiver directly through
 * Damage and returns 0 for the shot itself. Any other roll passes the damage through unchanged.
 * The player sees a message only when the player is the receiver.
 */
using System;
using Alnetix.World.Configurations.Effects;
using Alnetix.World.GameObjects;
using Microsoft.Xna.Framework;

namespace Alnetix.World.Configurations.ConfigImpl {
	class ShieldOfGamble : ClusterConfiguration, HasOnShotEffect {
		private const string PLAYER_RECEIVE_DAMAGE = "Shield of Gamble: 2X damage received";
		private const string ENEMY_RECEIVE_DAMAGE = "Shield of Gamble: 3X damage reflected";

		public float OnShot(ControllerObject attacker, ControllerObject damageReceiver, Vector3 shotDirection, float originalDamage) {
			int randomizedNumber = RandomHelper.Random(100);
			if (randomizedNumber < 5) {
				if (damageReceiver.IsPlayer) {
					GameWorld.Player.DisplayMessage(PLAYER_RECEIVE_DAMAGE);
				}
				return 2 * originalDamage;
			}
			if (randomizedNumber < 10) {
				if (damageReceiver.IsPlayer) {
					GameWorld.Player.DisplayMessage(ENEMY_RECEIVE_DAMAGE);
				}
				damageReceiver.Damage(attacker, 3 * originalDamage);
				return 0;
			}
			return originalDamage;
		}
	}
}
