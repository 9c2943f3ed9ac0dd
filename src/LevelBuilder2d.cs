/*
 * Builds a 2D level from LevelData at scene start and lays it out centred on the world origin.
 * Start reads the cell grid and up to four paths, makes one PathFinder per non-empty path and
 * fills it with world-space move points. It then spawns an object for every cell, plus a random
 * border of blocks and rocks, and reports real cells to LevelGrid. Start and end cells wire
 * spawners to their path and record end positions, which are appended to the paths last.
 * SetLevelData, LevelGrid, BuildTowersHelper and any border-count change must be set before Start
 * runs.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LevelBuilder2d : MonoBehaviour {
	[SerializeField] GameObject road;
	[SerializeField] GameObject block;
	[SerializeField] GameObject movePoint;
	[SerializeField] GameObject startPoint;
	[SerializeField] GameObject endPoint;
	[SerializeField] GameObject dot;
	[SerializeField] GameObject rock;

	/// <summary>
	/// World positions of end cells, indexed by the end cell's type minus 20; filled while cells
	/// are created and read once the grid loop finishes.
	/// </summary>
	Vector3[] _endPointPositions;

	/// <summary>
	/// World coordinate of the grid's top-left corner; grid rows go down (−y) and columns go right
	/// (+x) from here.
	/// </summary>
	Vector2 _levelPosition;
	Vector2Int _gridSize;

	LevelData _levelData;

	Vector2Int[] _startPoints;
	Vector2Int[] _endPoints;

	int _endPointsCount;

	[NonSerialized]
	public ILevelGridGeneratable LevelGrid;

	[NonSerialized]
	public ILevelBuilderDelegate Delegate;

	/// <summary>
	/// Width of the decorative ring of extra cells spawned around the real grid on every side.
	/// </summary>
	private int _additionalCellsCount = 2;

	[NonSerialized]
	public TowersHelper BuildTowersHelper;

	// Use this for initialization
	void Start() {
		_endPointPositions = new Vector3[4];
		_endPointsCount = 0;

		LevelData.CellsRow[] field = _levelData.field;
		// Rows are the outer array, so x counts columns (taken from row 0) and y counts rows.
		_gridSize = new Vector2Int(field[0].cells.Length, field.Length);	
		LevelGrid.GenerateGrid(_gridSize);

		// Centres the grid on the origin: an 8×6 grid gives (−4, 3), so cell (0,0) lands at (−3.5,
		// 2.5) and cell (5,7) at (3.5, −2.5).
		_levelPosition = new Vector2(-_gridSize.x / 2f, _gridSize.y / 2f);

		Vector2Int[][] paths = new Vector2Int[][] {
			_levelData.path1.ToArray(),
			_levelData.path2.ToArray(),
			_levelData.path3.ToArray(),
			_levelData.path4.ToArray()
		};

		// Сколько возможных маршрутов на карте
		int pathsCount = 0;
		// Only non-empty paths are counted, and one PathFinder is made for each.
		if (paths[0].Length > 0) {
			pathsCount++;
		}
		if (paths[1].Length > 0) {
			pathsCount++;
		}
		if (paths[2].Length > 0) {
			pathsCount++;
		}
		if (paths[3].Length > 0) {
			pathsCount++;
		}

		Debug.Log("Routes = " + pathsCount);

		PathFinder[] pathFinders = new PathFinder[pathsCount];
		for (int i = 0; i < pathsCount; i++) {
			pathFinders[i] = new PathFinder();
		}

		//Создание контроллеров пути
		for (int pathId = 0; pathId < paths.Length; pathId++) {
			for (int i = 0; i < paths[pathId].Length; i++) {
				// Path entries hold (row, column), so the column drives world x and the row drives
				// world y. The mapping is the same one ConvertGridPositionToWorld uses.
				Vector3 position = new Vector3(
					_levelPosition.x + paths[pathId][i].y + 0.5f,
					_levelPosition.y - paths[pathId][i].x - 0.5f,
					0);

				// Move points are numbered from 1, which is why the start cell asks for
				// GetMovePoint(1).
				pathFinders[pathId].AddMovePoint(position, i + 1);
			}
		}

		// Создание объектов из карты 
		for (int iy = -_additionalCellsCount; iy < _gridSize.y + _additionalCellsCount; iy++) {
			// The loop runs from −_additionalCellsCount so the border ring is included. With the
			// default of 2, a 3×3 grid loops over 7×7 cells.
			for (int ix = -_additionalCellsCount; ix < _gridSize.x + _additionalCellsCount; ix++) {

				Vector3 currentPosition = new Vector3(
					_levelPosition.x + ix + 0.5f,
					_levelPosition.y - iy - 0.5f,
					0);

				
				// Any cell outside the LevelData bounds is a border cell. It has no entry in the
				// field and is never passed to LevelGrid.
				bool isAdditional = iy < 0 || ix < 0 || iy >= _gridSize.y || ix >= _gridSize.x;
				int objectType;

				if(isAdditional) {
					// Border cells get a rock (type 2) about 20% of the time and a plain block
					// (type 0) otherwise, so the border differs on each load.
					objectType = UnityEngine.Random.value < 0.2f ? 2 : 0;
				} else {
					objectType = field[iy].cells[ix];
				}

				// Types 10–11 are start cells and 20–21 are end cells; the last digit picks the
				// path, e.g. 11 → path 1.
				bool isRoad = objectType >= 10 && objectType <= 21;

				if(isRoad) {
					CreateObjectAtPosition(objectType, currentPosition, new Vector2Int(iy, ix), pathFinders[objectType % 10]);
				} else {
					CreateObjectAtPosition(objectType, currentPosition, new Vector2Int(iy, ix), null);
				}

				if(isAdditional == false) {
					LevelGrid.FillCell(new Vector2Int(iy, ix), objectType);
				}
			}
		}

		// End positions are only known after every end cell has been created, so they are appended
		// last. Paths without their own end cell reuse end 0: with 3 paths and 2 end cells, path 2
		// finishes at end 0's position.
		for (int i = 0; i < pathsCount; i++) {
			if (i < _endPointsCount) {
				pathFinders[i].AddLastMovePoint(_endPointPositions[i]);
			} else {
				pathFinders[i].AddLastMovePoint(_endPointPositions[0]);
			}
		}

		// The level data is no longer needed once all objects exist; the delegate is told only
		// after the whole grid, including towers, is built.
		_levelData = null;

		if(Delegate != null) {
			Delegate.LevelBuildingFinished();
		}
	}

	/// <summary>
	/// Turns (row, column) into the world centre of that cell, using the same offsets as the loops
	/// in Start.
	/// </summary>
	private Vector3 ConvertGridPositionToWorld(Vector2Int gridPosition) {
		Vector3 currentPosition = new Vector3(_levelPosition.x + gridPosition.y + 0.5f, _levelPosition.y - gridPosition.x - 0.5f, 0);
		return currentPosition;
	}

	/// <summary>
	/// Spawns the scene objects for one cell type. Road types need their path's PathFinder; other
	/// types receive null.
	/// </summary>
	private GameObject CreateObjectAtPosition(int objectType, Vector3 currentPosition, Vector2Int gridPosition, PathFinder pathFinder) {

		GameObject objectCreated = null;

		switch (objectType) {
			case 0:
				objectCreated = Instantiate(block, currentPosition, Quaternion.identity);
				break;
			case 1:
				objectCreated = Instantiate(road, currentPosition, Quaternion.identity);
				break;
			case 2:
				objectCreated = Instantiate(block, currentPosition, Quaternion.identity);
				GameObject rockInstance = Instantiate(rock, currentPosition, Quaternion.identity);
				rockInstance.transform.parent = objectCreated.transform;
				break;

			//Стартовая точка
			case 10:
			case 11:
				// Set the correct rotation, depending on the direction of the first move point
				Vector2 firstMovePoint = pathFinder.GetMovePoint(1);
				// Faces the spawner toward its first move point: 0 = next point below, 2 = above,
				// 1 = right, 3 = left. The value is multiplied by 90° about z, so a point to the
				// left gives 270°.
				int direction;

				if (firstMovePoint.x == currentPosition.x) {
					if (firstMovePoint.y < currentPosition.y) {
						direction = 0;
					} else {
						direction = 2;
					}
				} else if (firstMovePoint.x > currentPosition.x) {
					direction = 1;
				} else {
					direction = 3;
				}

				objectCreated = Instantiate(road, currentPosition, Quaternion.identity);

				GameObject startPointGO = Instantiate(startPoint, currentPosition, Quaternion.Euler(new Vector3(0, 0, 90 * direction)));
				EnemySpawner spawner = startPointGO.GetComponent<EnemySpawner>();
				spawner.SetMovePointsKeeper(pathFinder);
				break;

			//Конечная точка
			case 20:
			case 21:
				// Set the correct rotation, depending on the direction of the last move point
				Vector2 preLastMovePoint = pathFinder.GetLastMovePoint();
				// If the path's last point is this end cell itself, the previous point is used
				// instead, so the rotation still has a direction.
				if (preLastMovePoint.x == currentPosition.x && preLastMovePoint.y == currentPosition.y) {
					preLastMovePoint = pathFinder.GetPreLastMovePoint();
				}

				int direction2;

				if (preLastMovePoint.x == currentPosition.x) {
					if (preLastMovePoint.y < currentPosition.y) {
						direction2 = 0;
					} else {
						direction2 = 2;
					}
				} else if (preLastMovePoint.x > currentPosition.x) {
					direction2 = 1;
				} else {
					direction2 = 3;
				}

				objectCreated = Instantiate(road, currentPosition, Quaternion.identity);

				GameObject endPointGO = Instantiate(endPoint, currentPosition, Quaternion.Euler(new Vector3(0, 0, 90 * direction2)));

				_endPointPositions[objectType - 20] = currentPosition;
				_endPointsCount++;

				break;

			//Башня
			default:
				// Tower codes pack type and level: 123 gives tower type index (123−100)/10 = 2 and
				// level 123 % 10 = 3.
				TowerTypes towerType = (TowerTypes)((objectType - 100) / 10);
				int towerLevel = objectType % 10;

				objectCreated = Instantiate(block, currentPosition, Quaternion.identity);
				TowerController tower = AddTower(towerType, towerLevel, gridPosition, activate: true);

				if(Delegate != null) {
					Delegate.TowerWasBuilt(tower, gridPosition);
				}
				break;
		}

		return objectCreated;
	}

	/// <summary>
	/// Builds a cell's objects under a new empty parent so the whole cell can be handled as one
	/// GameObject. Start and end rotations come straight from the type's last digit (e.g. 11 → 90°)
	/// rather than from a path.
	/// </summary>
	private GameObject CreateObjectInsideCellAtPosition(int objectType, Vector3 currentPosition) {

		GameObject objectCreated = new GameObject();

		switch (objectType) {
			case 0:
				GameObject block = Instantiate(this.block, currentPosition, Quaternion.identity);
				block.transform.parent = objectCreated.transform;
				break;
			case 1:
				GameObject road = Instantiate(this.road, currentPosition, Quaternion.identity);
				road.transform.parent = objectCreated.transform;
				break;
			case 2:
				GameObject rockBlock = Instantiate(this.block, currentPosition, Quaternion.identity);
				GameObject rockInstance = Instantiate(this.rock, currentPosition, Quaternion.identity);
				rockInstance.transform.parent = rockBlock.transform;
				rockBlock.transform.parent = objectCreated.transform;
				break;

			//Стартовая точка
			case 10:
			case 11:

				GameObject roadBeforeStartPoint = Instantiate(this.road, currentPosition, Quaternion.identity);

				GameObject startPointGO = Instantiate(startPoint, currentPosition, Quaternion.Euler(new Vector3(0, 0, 90 * (objectType - 10))));

				roadBeforeStartPoint.transform.parent = objectCreated.transform;
				startPointGO.transform.parent = objectCreated.transform;
				break;

			//Конечная точка
			case 20:
			case 21:
				GameObject roadBeforeEndPoint = Instantiate(this.road, currentPosition, Quaternion.identity);

				GameObject endPointGO = Instantiate(endPoint, currentPosition, Quaternion.Euler(new Vector3(0, 0, 90 * (objectType - 20))));

				_endPointPositions[objectType - 20] = currentPosition;

				roadBeforeEndPoint.transform.parent = objectCreated.transform;
				endPointGO.transform.parent = objectCreated.transform;

				_endPointsCount++;
				break;

			//Башня
			default:
				TowerTypes towerType = (TowerTypes)((objectType - 100) / 10);
				Debug.Log("Object #" + objectType + " = Tower #" + towerType);
				
				GameObject block1 = Instantiate(this.block, currentPosition, Quaternion.identity);

				GameObject towerPrefab = BuildTowersHelper.GetTowerPrefab(towerType);

				GameObject tower = Instantiate(towerPrefab, currentPosition, Quaternion.identity);
				TowerController towerController = tower.GetComponent<TowerController>();

				towerController.Activate();

				int level = objectType % 10;

				if(level > 1) {
					// A level of 1 is the base tower and needs no upgrade.
					towerController.Upgrade(level);
				}

				tower.transform.parent = block1.transform;
				block1.transform.parent = objectCreated.transform;
				break;
		}

		return objectCreated;
	}

	/// <summary>
	/// Public entry for building one cell at a grid (row, column) position, returned as a single
	/// parent object.
	/// </summary>
	public GameObject BuildCell(int objectType, Vector2Int gridPosition) {
		Vector3 currentPosition = ConvertGridPositionToWorld(gridPosition);

		return CreateObjectInsideCellAtPosition(objectType, currentPosition);
	}

	/// <summary>
	/// Creates a tower at a grid cell from BuildTowersHelper's prefab. It upgrades the tower when
	/// the level is above 1, and activates it only when asked, so callers can place an inactive
	/// tower.
	/// </summary>
	public TowerController AddTower(TowerTypes towerType, int level, Vector2Int gridPosition, bool activate) {
		Vector3 position = ConvertGridPositionToWorld(gridPosition);
		
		GameObject towerPrefab = BuildTowersHelper.GetTowerPrefab(towerType);

		GameObject towerGo = Instantiate(towerPrefab);
		towerGo.transform.position = position;

		TowerController tower = towerGo.GetComponent<TowerController>();

		if (level > 1) {
			tower.Upgrade(level);
		}

		if(activate) {
			tower.Activate();
		}

		return tower;
	}

	public void SetLevelData(LevelData levelData) {
		_levelData = levelData;
	}

	/// <summary>
	/// Only takes effect if called before Start, which is where the border is spawned.
	/// </summary>
	public void SetAdditionalFakeCellsCount(int count) {
		_additionalCellsCount = count;
	}
}
