/*
 * Builds the level for four lanes. Each lane is 10 sections of 10 cells along z, and each section
 * places at most one obstacle (border) and one coin, at cell indexes drawn from the jumpId and
 * coinId tables. The prefabs come from the MapTile pair, and every placed tile is parented to this
 * object.
 */
using Telsafen.Runner.Player;
using UnityEngine;
using UnityEngine.Serialization;

namespace Telsafen.Runner.Map
{
    public class MapGenerator : MonoBehaviour 
    {
        private const int RoadNumber = 4;
        private const int RoadPartBorderNumber = 1;
        private const float HeightTilePosition = 0;
        public const int RoadPart = 10;
        public const int RoadPartNumber = 10;
        
        [SerializeField] private MapTile tiles;
        private Vector3 prevTile;

        /// <summary>
        /// Cell indexes within a section: border indexes are even and coin indexes odd, so the two
        /// never land on the same cell.
        /// </summary>
        int[] jumpId = {2,4,6 };
        int[] coinId = {1,3,5,7,9 };
        
        public void RoadsGenerator()
        {
            for (int i = 0; i < RoadNumber; i++)
            {
                OneRoadGenerator(i);
            }
        }

        private void OneRoadGenerator(int roadId)
        {
            prevTile = Vector3.zero;
            //генерация одного пути из равного количества
            for (int i = 0; i < RoadPart; i++)
            {
                int id = 0;
                int cId = coinId[Random.Range(0, 5)];
                if (i==0)
                {
                    // Section 0 puts its border at cell 8, which keeps cells 0 to 7 of each lane
                    // free of borders.
                    id = 8;
                }
                else if(i==1)
                {
                    // Integer Random.Range excludes its upper bound, so this picks jumpId[1] or
                    // jumpId[2], that is cell 4 or 6.
                    id = jumpId[Random.Range(1, 3)];
                }
                else if (i == 9)
                {
                    // The last section always puts its border at cell 6 and its coin at cell 1, 3,
                    // 5 or 7.
                    id = jumpId[2];
                    cId = coinId[Random.Range(0, 4)];
                }
                else
                {
                    id = jumpId[Random.Range(0, 3)];
                }

                 OneRoadPartGenerator(id, cId, roadId);
            }
        }

        private void OneRoadPartGenerator(int id,int cId, int roadId)
        {
            for (int i = 0; i < RoadPartNumber; i++)
            {
                // z advances by one per cell from prevTile, which resets for each lane, so a lane
                // spans z = 1 to 100. For example, section 2, cell 4 sits at z = 25.
                var blockOrder = new Vector3(roadId, HeightTilePosition, prevTile.z+1);
                
                GameObject currentGameObject=null;
                if (id == i)
                {
                    currentGameObject = tiles.Borders;
                }else if (cId == i)
                {
                    currentGameObject = tiles.Coin;
                }
                if (currentGameObject!=null)
                {
                    GameObject currentTile = Instantiate(currentGameObject , blockOrder,
                    Quaternion.identity);
                    currentTile.transform.SetParent(transform);
                }

                // This is updated for empty cells too, so spacing stays one unit per cell.
                prevTile = blockOrder;
            }
        }
    }
}
