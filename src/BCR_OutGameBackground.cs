/*
 * Animates a background: Start fast-forwards a particle system and enables the gyroscope, and each
 * Update turns a transform toward the device attitude. SetCharacterColor picks one of seven
 * serialized tints by character ID and writes it to every listed sprite, renderer, sprite renderer
 * and UI texture. Nested serializable classes hold the inspector settings that Start and Update
 * forward to.
 */
using UnityEngine;
using System.Collections.Generic;

public class BCR_OutGameBackground : MonoBehaviour {

	[SerializeField] private ParticleSetting m_ParticleSetting;
	[SerializeField] private GyroRotation m_GyroRotation;
	[SerializeField] private DragRotation m_DragRotation;

	[SerializeField] private List< UISprite > m_list_sprite;
	[SerializeField] private List< Renderer > m_list_renderer;
	[SerializeField] private List< SpriteRenderer > m_list_Srenderer;
	[SerializeField] private List< UITexture > m_list_texture;

	/// <summary>
	/// Tints for character IDs 1 to 7, in that order, picked by GetCharacterColor.
	/// </summary>
	[SerializeField] private CharacterColor m_01;
	[SerializeField] private CharacterColor m_02;
	[SerializeField] private CharacterColor m_03;
	[SerializeField] private CharacterColor m_04;
	[SerializeField] private CharacterColor m_05;
	[SerializeField] private CharacterColor m_06;
	[SerializeField] private CharacterColor m_07;

	void Start()
	{
		m_ParticleSetting.Start();
		m_GyroRotation.Start();
	}

	void Update()
	{
		m_GyroRotation.Update();
	}

	/// <summary>
	/// Looks the tint up once and writes it to all four lists. An unknown ID makes
	/// GetCharacterColor return null, and every target is then left untouched.
	/// </summary>
	public void SetCharacterColor( BCR_UserData_Character _user_data )
	{
		CharacterColor color = GetCharacterColor( _user_data );
		if( color == null )
			return;

		for( int i=0; i<m_list_sprite.Count; i++ )
			m_list_sprite[ i ].color = color.color;

		// Renderer.material gives each renderer its own material instance, so the "_TintColor"
		// change does not reach other renderers that share the asset.
		for( int i=0; i<m_list_renderer.Count; i++ )
			m_list_renderer[ i ].material.SetColor( "_TintColor", color.color );

		for( int i=0; i<m_list_Srenderer.Count; i++ )
			m_list_Srenderer[ i ].color = color.color;

		for( int i=0; i<m_list_texture.Count; i++ )
			m_list_texture[ i ].color = color.color;
	}

	/// <summary>
	/// Maps GetID() values 1 to 7 to m_01 to m_07. Any other value, for example 0 or 8, logs a
	/// warning and returns null.
	/// </summary>
	public CharacterColor GetCharacterColor( BCR_UserData_Character _user_data )
	{
		switch( _user_data.GetID() )
		{
		case 1:		return m_01;
		case 2:		return m_02;
		case 3:		return m_03;
		case 4:		return m_04;
		case 5:		return m_05;
		case 6:		return m_06;
		case 7:		return m_07;
		}

		Debug.LogWarning( "Unknown Character ID : " + _user_data.GetID() );

		return null;
	}

	// パーティクル
	[System.Serializable]
	class ParticleSetting
	{
		[SerializeField] private ParticleSystem m_particle;
		[SerializeField] private float m_particle_start_simulate = 50f;
		[SerializeField] private float m_particle_size_max = 0.02f;
		[SerializeField] private float m_particle_size_min = 0.01f;
		[SerializeField] private float m_particle_size_random = 0.2f;

		/// <summary>
		/// With a particle system assigned, Simulate advances it by m_particle_start_simulate
		/// seconds (50 by default) before Play, so it starts in the state it would reach after that
		/// time instead of from empty; with none assigned, nothing happens.
		/// </summary>
		public void Start()
		{
			if( m_particle != null )
			{
				m_particle.Simulate( m_particle_start_simulate );
				m_particle.Play();
			}
		}

		public void Update()
		{
			ParticleSystem.Particle[] particles = new ParticleSystem.Particle[ m_particle.particleCount ];
			m_particle.GetParticles( particles );

			for( int i=0; i<particles.Length; i++ )
			{
				float max_plus = m_particle_size_random;
				float max_minus = -m_particle_size_random;
				if( particles[ i ].size > m_particle_size_max ){ max_plus = 0f; }
				if( particles[ i ].size < m_particle_size_min ){ max_minus = 0f; }
				particles[ i ].size += Random.Range( max_minus, max_plus ) * Time.deltaTime;
			}

			m_particle.SetParticles( particles, particles.Length );
		}
	}

	// ジャイロ回転
	[System.Serializable]
	class GyroRotation
	{
		[SerializeField] private Transform m_tarns;
		[SerializeField] private float m_delta_rate = 1f;

		public void Start()
		{
			Input.gyro.enabled = true;
		}

		public void Update()
		{
			if( m_tarns == null )
				return;

			// Negating x and y and then pre-rotating 90 degrees about X turns the gyro's
			// right-handed attitude into Unity's left-handed frame, so the transform follows the
			// device's tilt.
			Quaternion attitude = Input.gyro.attitude;
			attitude.x *= -1;
			attitude.y *= -1;
			attitude = Quaternion.Euler( 90, 0, 0 ) * attitude;
			// A positive rate eases toward the attitude: at rate 1 and 60 fps, t is about 0.017,
			// so each frame covers about 1.7% of the remaining angle. Zero or a negative rate
			// snaps instead. The eased branch sets the world rotation while the snap sets
			// localRotation, and the two differ under a rotated parent.
			if( m_delta_rate > 0f )
			{
				m_tarns.rotation = Quaternion.Slerp( m_tarns.rotation, attitude, m_delta_rate * Time.deltaTime );
			}
			else
			{
				m_tarns.localRotation = attitude;
			}
		}
	}

	// ドラッグ回転
	[System.Serializable]
	class DragRotation
	{
		[SerializeField] private Transform m_tarns;

		private bool m_pre_touch = false;
		private Vector2 m_pre_touch_pos;

		[SerializeField] private float m_delta_rate = 1f;
		[SerializeField] private float m_deceleration = 0.8f;
		private Vector2 m_touch_move = Vector2.zero;

		public void Update()
		{
			bool now_touch = false;
			Vector2 touch_pos = Vector2.zero;

			if( Input.touchCount > 0 )
			{
				now_touch = true;
				touch_pos = Input.GetTouch( 0 ).position;
			}

			if( now_touch )
			{
				if( m_pre_touch )
				{
					Vector2 move = touch_pos - m_pre_touch_pos;
					m_touch_move = new Vector2( -move.y, move.x ) * Time.deltaTime * m_delta_rate;
				}

				m_pre_touch_pos = touch_pos;
			}

			m_pre_touch = now_touch;

			m_tarns.Rotate( m_touch_move, Space.World );
			m_touch_move *= m_deceleration;
		}
	}

	// 音声同期
	[System.Serializable]
	class AudioVisualTrail
	{
	}

	[System.Serializable]
	public class CharacterColor
	{
		[SerializeField] public Color color;
	}

}
