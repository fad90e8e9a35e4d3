/*
 * Describes a bullet row whose list columns are parsed by LitJson on first read and cached. Sound
 * ids and missile-track bytes have all their quotes stripped, while resource paths keep their
 * inner quotes after the outer wrapper is removed.
 */
using System;
using System.Collections.Generic;
namespace Game.Config
{
	public class BulletConfig:IConfig
	{
		public int id;
		
		
		public string bullet;
		private List<string> resourcePathList;
		
		
		public byte bulletType;
		
		
		public float bulletSpeed;
		
		
		public string missileTrack;
		private List<byte> missileList;
		
		
		public string soundEffect;
		private List<int> soundEffectList;
		
		public List<int> SoundEffectList{
			get{
				if(soundEffectList==null){
					soundEffectList = LitJson.JsonMapper.ToObject<List<int>>(this.soundEffect.Replace("\"",string.Empty));
				}
				return soundEffectList;
			}
		}
		
		public List<string> ResourcePathList{
			get{
				if(null == resourcePathList){
					// Path strings need their quotes, so only one character is cut from each side
					// and doubled quotes are collapsed, instead of all quotes being stripped.
					resourcePathList = LitJson.JsonMapper.ToObject<List<string>>(this.bullet.Substring(1,this.bullet.Length-2).Replace("\"\"","\""));
				}
				return resourcePathList;
			}
		}
		
		
		public List<byte> MissileTrackList{
			get{
				if(null == missileList){
					missileList = LitJson.JsonMapper.ToObject<List<byte>>(this.missileTrack.Replace("\"",string.Empty));
				}
				return missileList;
			}
		}
		
		public int Key { get { return id; } }
	}
}
