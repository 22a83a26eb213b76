/*
 * Callback contract for reacting to particle collisions. The implementer receives the GameObject
 * that was hit, Unity's list of ParticleCollisionEvent details and a collision count.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRuby.ThunderAndLightning
{
	public interface ICollisionHandler
	{
		/// <summary>
		/// Called when a collision happens
		/// </summary>
		/// <param name="obj">GameObject collided with</param>
		/// <param name="collision">Collision details</param>
		/// <param name="collisionCount">Collision count - this will always be > 0</param>
		void HandleCollision(GameObject obj, List<ParticleCollisionEvent> collision, int collisionCount);
	}
}
