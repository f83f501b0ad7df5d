/*
 * Unity component that only carries a Wave reference, with no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GarvaNo
{
	public class AttackQueueListItem : MonoBehaviour {

		public Wave Wave;


	
	
	}
}
