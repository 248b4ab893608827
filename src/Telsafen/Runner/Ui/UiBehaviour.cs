/*
 * Drives the race HUD: a countdown text with its image, and a distance readout that follows the
 * Observed runner every frame.
 */
using Telsafen.Runner.Player;
using UnityEngine;
using UnityEngine.UI;

namespace Telsafen.Runner.Ui
{
    public class UiBehaviour : MonoBehaviour
    {
        [SerializeField] 
        private Text distanceText;
        
        [SerializeField]
        private Text timertext;

        [SerializeField]
        private GameObject timerImage;


        public PlayerController Observed;
        
        public void Showtimer( int t )
        {
            if ( timertext == null )
                return;

            if ( t > 0 )
            {
                timertext.text = t.ToString();
            }
            else
            {
                // Zero or below shows the start text instead of a number.
                timertext.text = "AAAAA!!!";
            }
        }

        public void RefreshDistanceText( float distance )
        {
            if ( Observed == null )
                return;

            // The value shown comes from Observed's z, not the argument. It is clamped to 0 to 100
            // and shown with one decimal; for example, z = 42.37 shows 42.4m.
            float d = Mathf.Clamp( Observed.transform.position.z, 0, 100 );
            distanceText.text = d.ToString( "0.0m" );
        }

        void Update()
        {
            RefreshDistanceText( transform.position.z );
        }
        
        public void HideTimer()
        {
            timertext.text = string.Empty;
            timerImage.SetActive(false);
        }
    }

}
