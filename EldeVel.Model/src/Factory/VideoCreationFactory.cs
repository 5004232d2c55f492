using System;
using System.Collections.Generic;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;

namespace EldeVel.Model.Factory
{
	/// <summary>
	/// Hands out the one Video it was made with, as FlashCreationFactory does for a Flash.
	/// </summary>
	public class VideoCreationFactory : CreationFactory
	{
		public VideoCreationFactory(Video pVideo)
		{
			m_pVideo = pVideo;
		}

		public override List<ObjectWithProperties> GetNewInstance()
		{
			return new List<ObjectWithProperties>() { m_pVideo };
		}

		public override Type GetInstanceType()
		{
			return m_pVideo.GetType();
		}

		private readonly Video m_pVideo;
	}
}
