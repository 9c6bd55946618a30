using UnityEngine;

namespace Creatures
{
	/// <summary>
	/// 크리쳐의 사이즈에 따라 파티클의 스케일을 조정하기 위해서 파피클 시스템의 값을 저장한다. ( CreatureParticleController에서 변경)
	/// </summary>
	public class CreatureParticleRegister : MonoBehaviour 
	{
		public ParticleSystem _particleSystem;
		public float _originParticleStartSize;
		public float _originParticleSartSpeed;

		public void Initialize()
		{
			_particleSystem = gameObject.GetComponent<ParticleSystem> ();
			
			// Without a ParticleSystem nothing is recorded, and a later ApplyScale call would
			// fail.
			if(_particleSystem != null)
			{
				_originParticleStartSize = _particleSystem.startSize;
				_originParticleSartSpeed = _particleSystem.startSpeed; 
			}
		}

		public void ApplyScale(float scaleX)
		{
			// Scaling always starts from the recorded original, so repeated calls never compound.
			// For example 0.5 at scale 2 is always 1.
			_particleSystem.startSize = _originParticleStartSize * scaleX;
			_particleSystem.startSpeed = _originParticleSartSpeed * scaleX ;
		}

	}
}
