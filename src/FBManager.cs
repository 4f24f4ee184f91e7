/*
 * Posts GameSetting.Num_Levels as the score field to the Facebook Graph /me/scores endpoint.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

namespace GS
{
	public class FBManager : MonoBehaviour
	{
		public void PostScore()
		{
			Dictionary<string, string> formData = new Dictionary<string, string>();
			formData["score"] = GameSetting.Num_Levels.ToString();
			FB.API("/me/scores", HttpMethod.POST, null, formData);
		}
	}
}
