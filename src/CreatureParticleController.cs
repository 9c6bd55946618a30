/*
 * Scales child particle effects with the creature: at Awake each CreatureParticleRegister child
 * records its original size and speed, and every scale call multiplies those originals, so
 * repeated calls don't compound.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Creatures
{
	/// <summary>
	/// 캐릭터의 사이즈에 따라서 파티클의 스케일을 조정해준다.
	/// </summary>
	public class CreatureParticleController : MonoBehaviour
	{
		private List<CreatureParticleRegister> _childParticleRegisgerList = new List<CreatureParticleRegister> ();

		void  Awake ()
		{
			CreatureParticleRegister[] particleList = transform.GetComponentsInChildren<CreatureParticleRegister> ();
			for (int i = 0; i < particleList.Length; i++) 
			{
				particleList [i].Initialize();
				_childParticleRegisgerList.Add (particleList [i]);
			}
		}

		public void SetParticleScaleByCreatureScaleTo(Vector3 scale)
		{
			for(int i=0; i<_childParticleRegisgerList.Count; i++)
			{
				// Only the x component drives both size and speed.
				_childParticleRegisgerList[i].ApplyScale(scale.x); //unity scale Bug
			}
		}
	}
}
