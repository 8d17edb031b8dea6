using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Velsavel
{
	/// <summary>
	/// Base of every entity, screen, button and text. Create and Destroy show and hide it and run
	/// its hooks; its tweens are built from steps that calls compose, and are kept on the node so
	/// that Destroy, StopTweens and Pause reach them.
	/// </summary>
	public class Node : MonoBehaviour
	{
		public struct States
		{
			public bool create;
		}

		public struct PauseState
		{
			public bool state;
		}

		[NonSerialized]
		public PauseState pause;

		States created;
		bool known;
		Vector3 pausedVelocity;
		bool pausedKinematic;

		readonly List<Tween> tweens = new List<Tween>();

		/// <summary>
		/// Settings passed among the steps of Sequence (Loops, Name), with what they do to it.
		/// </summary>
		static readonly Dictionary<Tween, Action<Sequence>> settings = new Dictionary<Tween, Action<Sequence>>();

		/// <summary>
		/// Until the first Create or Destroy, a node is created when its object is active in the
		/// scene.
		/// </summary>
		public States states
		{
			get
			{
				if( !known )
				{
					known = true;
					created.create = gameObject.activeSelf;
				}
				return created;
			}
		}

		void Start()
		{
			OnStart();
		}

		protected virtual void OnStart()
		{
		}

		protected virtual void OnCreate()
		{
		}

		protected virtual void OnDestroy()
		{
		}

		protected virtual void Update()
		{
		}

		protected virtual void OnBecameVisible()
		{
		}

		protected virtual void OnBecameInvisible()
		{
		}

		/// <summary>
		/// Shows the node and runs OnCreate, on every call, so a reused node starts clean. With
		/// recursive the nodes below it are created first, so its own OnCreate has the last word.
		/// </summary>
		public virtual Node Create( bool recursive = false )
		{
			if( recursive )
			{
				foreach( Transform child in transform )
				{
					foreach( Node node in Below( child ) )
					{
						node.Create( true );
					}
				}
			}
			StopTweens( false );
			gameObject.SetActive( true );
			known = true;
			created.create = true;
			OnCreate();
			return this;
		}

		/// <summary>
		/// Stops its tweens, runs OnDestroy and hides it; with recursive, the same for every node
		/// below it.
		/// </summary>
		public virtual void Destroy( bool recursive = false )
		{
			StopTweens( false );
			known = true;
			created.create = false;
			OnDestroy();
			gameObject.SetActive( false );
			if( recursive )
			{
				foreach( Transform child in transform )
				{
					foreach( Node node in Below( child ) )
					{
						node.Destroy( true );
					}
				}
			}
		}

		/// <summary>
		/// The nearest nodes at or below a transform: the node on it, else the nodes under it.
		/// </summary>
		static IEnumerable<Node> Below( Transform transform )
		{
			Node node = transform.GetComponent<Node>();
			if( node != null )
			{
				yield return node;
				yield break;
			}
			foreach( Transform child in transform )
			{
				foreach( Node below in Below( child ) )
				{
					yield return below;
				}
			}
		}

		#region Tweens

		/// <summary>
		/// Plays the steps one after another, with the settings among them, and keeps it on the
		/// node.
		/// </summary>
		public virtual Tween Sequence( params Tween[] steps )
		{
			Sequence sequence = GetSequence();
			foreach( Tween step in steps )
			{
				Action<Sequence> setting;
				if( settings.TryGetValue( step, out setting ) )
				{
					settings.Remove( step );
					step.Kill();
					setting( sequence );
				}
				else
				{
					sequence.Append( step );
				}
			}
			return SetTween( sequence );
		}

		/// <summary>
		/// Runs the tweens at the same time.
		/// </summary>
		public virtual Tween Spawn( params Tween[] tweens )
		{
			Sequence sequence = GetSequence();
			foreach( Tween tween in tweens )
			{
				sequence.Insert( 0, tween );
			}
			return SetTween( sequence );
		}

		public virtual Sequence GetSequence()
		{
			return DOTween.Sequence();
		}

		/// <summary>
		/// Keeps a tween on the node, so that its stops and pauses reach it.
		/// </summary>
		public virtual Tween SetTween( Tween tween )
		{
			tweens.RemoveAll( t => !t.IsActive() );
			tweens.Add( tween );
			if( pause.state )
			{
				tween.Pause();
			}
			return tween;
		}

		public virtual Tween GetTween( string name )
		{
			foreach( Tween tween in tweens )
			{
				if( tween.IsActive() && Equals( tween.id, name ) )
				{
					return tween;
				}
			}
			return null;
		}

		public virtual void StopTweens( bool complete = false )
		{
			foreach( Tween tween in tweens.ToArray() )
			{
				tween.Kill( complete );
			}
			tweens.Clear();
		}

		public virtual void StopTween( string name )
		{
			foreach( Tween tween in tweens.ToArray() )
			{
				if( Equals( tween.id, name ) )
				{
					tween.Kill();
					tweens.Remove( tween );
				}
			}
		}

		/// <summary>
		/// Stops its tweens and its body where they are.
		/// </summary>
		public virtual void Pause()
		{
			if( pause.state )
			{
				return;
			}
			pause.state = true;
			foreach( Tween tween in tweens )
			{
				tween.Pause();
			}
			Rigidbody body = GetComponent<Rigidbody>();
			if( body != null )
			{
				pausedVelocity = body.velocity;
				pausedKinematic = body.isKinematic;
				body.isKinematic = true;
			}
		}

		public virtual void Resume()
		{
			if( !pause.state )
			{
				return;
			}
			pause.state = false;
			foreach( Tween tween in tweens )
			{
				tween.Play();
			}
			Rigidbody body = GetComponent<Rigidbody>();
			if( body != null )
			{
				body.isKinematic = pausedKinematic;
				body.velocity = pausedVelocity;
			}
		}

		public virtual Tween Delay( double time )
		{
			return DOTween.Sequence().AppendInterval( (float)time );
		}

		public virtual Tween Finish( Action action )
		{
			return DOTween.Sequence().AppendCallback( () => action() );
		}

		public virtual Tween Move( double time, double x, double y )
		{
			return Move( time, x, y, transform.localPosition.z );
		}

		public virtual Tween Move( double time, double x, double y, double z )
		{
			return DOTween.To( () => transform.localPosition, v => transform.localPosition = v, new Vector3( (float)x, (float)y, (float)z ), (float)time );
		}

		public virtual Tween MoveBy( double time, double x, double y, double z = 0 )
		{
			return DOTween.To( () => transform.localPosition, v => transform.localPosition = v, new Vector3( (float)x, (float)y, (float)z ), (float)time ).SetRelative();
		}

		public virtual Tween Scale( double time, double scale )
		{
			return DOTween.To( () => transform.localScale, v => transform.localScale = v, Vector3.one * (float)scale, (float)time );
		}

		public virtual Tween Fade( double time, double alpha )
		{
			return DOTween.To( () => GetColor().a, a => SetFade( a ), (float)alpha, (float)time );
		}

		public virtual Tween Color( double time, double r, double g, double b, double a )
		{
			return DOTween.To( () => GetColor(), c => SetColor( c ), new Color( (float)r, (float)g, (float)b, (float)a ), (float)time );
		}

		public virtual Tween RotateBy( double time, double x, double y, double z )
		{
			return DOTween.To( () => transform.localEulerAngles, v => transform.localEulerAngles = v, new Vector3( (float)x, (float)y, (float)z ), (float)time ).SetRelative();
		}

		/// <summary>
		/// A Sequence setting: loop for ever.
		/// </summary>
		public virtual Tween Loops( LoopType type = LoopType.Restart )
		{
			return Setting( sequence => sequence.SetLoops( -1, type ) );
		}

		/// <summary>
		/// A Sequence setting: the name that GetTween and StopTween find it by.
		/// </summary>
		public virtual Tween Name( string name )
		{
			return Setting( sequence => sequence.SetId( name ) );
		}

		static Tween Setting( Action<Sequence> setting )
		{
			Sequence carrier = DOTween.Sequence();
			settings[carrier] = setting;
			return carrier;
		}

		#endregion

		#region Transform

		public static void SetPosition( Node node, double x, double y, double z )
		{
			node.SetPosition( x, y, z );
		}

		public virtual void SetPosition( double x, double y )
		{
			SetPosition( x, y, transform.localPosition.z );
		}

		public virtual void SetPosition( double x, double y, double z )
		{
			transform.localPosition = new Vector3( (float)x, (float)y, (float)z );
		}

		public virtual void SetPositionX( double x )
		{
			Vector3 position = transform.localPosition;
			SetPosition( x, position.y, position.z );
		}

		public virtual float GetPositionY()
		{
			return transform.localPosition.y;
		}

		public virtual float GetPositionZ()
		{
			return transform.localPosition.z;
		}

		public virtual void SetRotation( double x, double y, double z )
		{
			transform.localEulerAngles = new Vector3( (float)x, (float)y, (float)z );
		}

		public virtual void SetRotationX( double x )
		{
			Vector3 rotation = transform.localEulerAngles;
			SetRotation( x, rotation.y, rotation.z );
		}

		public virtual void SetScale( double scale )
		{
			SetScale( scale, scale, scale );
		}

		public virtual void SetScale( double x, double y, double z )
		{
			transform.localScale = new Vector3( (float)x, (float)y, (float)z );
		}

		public virtual void SetScaleX( double x )
		{
			Vector3 scale = transform.localScale;
			SetScale( x, scale.y, scale.z );
		}

		public virtual float GetScaleX()
		{
			return transform.localScale.x;
		}

		public virtual void SetParent( Node parent, bool worldPositionStays )
		{
			transform.SetParent( parent.transform, worldPositionStays );
		}

		public virtual void SetSize( double width )
		{
			RectTransform rect = GetComponent<RectTransform>();
			if( rect != null )
			{
				rect.sizeDelta = new Vector2( (float)width, rect.sizeDelta.y );
			}
		}

		public virtual float GetWidth()
		{
			RectTransform rect = GetComponent<RectTransform>();
			return rect != null ? rect.sizeDelta.x : 0;
		}

		public virtual void SetProgress( double progress )
		{
			GetComponent<Image>().fillAmount = (float)progress;
		}

		public virtual float GetProgress()
		{
			return GetComponent<Image>().fillAmount;
		}

		#endregion

		#region Look

		/// <summary>
		/// The colour of its UI graphic, else of its renderer's material; white when it has neither.
		/// </summary>
		public virtual Color GetColor()
		{
			Graphic graphic = GetComponent<Graphic>();
			if( graphic != null )
			{
				return graphic.color;
			}
			Renderer renderer = GetComponent<Renderer>();
			return renderer != null ? renderer.material.color : UnityEngine.Color.white;
		}

		public virtual void SetColor( Color color )
		{
			Graphic graphic = GetComponent<Graphic>();
			Renderer renderer = GetComponent<Renderer>();
			if( graphic != null )
			{
				graphic.color = color;
			}
			else if( renderer != null )
			{
				renderer.material.color = color;
			}
		}

		public virtual void SetColor( double r, double g, double b, double a )
		{
			SetColor( new Color( (float)r, (float)g, (float)b, (float)a ) );
		}

		public virtual void SetFade( double alpha )
		{
			Color color = GetColor();
			color.a = (float)alpha;
			SetColor( color );
		}

		public virtual void SetTexture( string path )
		{
			GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture>( path );
		}

		public virtual void SetSprite( Sprite sprite )
		{
			GetComponent<Image>().sprite = sprite;
		}

		public virtual void ChangeSprite( Sprite sprite )
		{
			SetSprite( sprite );
		}

		#endregion

		#region Body

		public virtual Vector3 GetVelocity()
		{
			Rigidbody body = GetComponent<Rigidbody>();
			return body != null ? body.velocity : Vector3.zero;
		}

		public virtual float GetVelocityX()
		{
			return GetVelocity().x;
		}

		public virtual float GetVelocityY()
		{
			return GetVelocity().y;
		}

		public virtual float GetVelocityZ()
		{
			return GetVelocity().z;
		}

		public virtual void SetVelocity( Vector3 velocity )
		{
			GetComponent<Rigidbody>().velocity = velocity;
		}

		public virtual void SetVelocity( double x, double y, double z )
		{
			SetVelocity( new Vector3( (float)x, (float)y, (float)z ) );
		}

		public virtual void SetVelocityY( double y )
		{
			Vector3 velocity = GetVelocity();
			SetVelocity( velocity.x, y, velocity.z );
		}

		/// <summary>
		/// Whether physics moves the body; when off the body stays put.
		/// </summary>
		public virtual void SetSimulate( bool simulate )
		{
			GetComponent<Rigidbody>().isKinematic = !simulate;
		}

		#endregion
	}
}
