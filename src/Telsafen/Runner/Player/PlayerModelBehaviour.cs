/*
 * Passes the model's trigger contacts to its PlayerController. Touching a Border kills the runner.
 * Touching a Coin removes the coin, which is counted only for the runner marked IsYou.
 */
using UnityEngine;

namespace Telsafen.Runner.Player
{
    public class PlayerModelBehaviour : MonoBehaviour
    {
        [SerializeField]
        private PlayerController controller;
        
        private void OnTriggerEnter(Collider other)
        {
            if (other.tag == PlayerController.BorderTag)
            {
                controller.DestroyCharacter();
            }

            if (other.tag == PlayerController.CoinTag)
            {
                Destroy(other.gameObject);
                if (controller.IsYou)
                {
                    Gameplay.GameController.Instance.AddCoins(1);
                }
            }
        }
    }
}
