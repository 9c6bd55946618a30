/*
 * Runs the loading scene's startup server requests one at a time. StartProcess queues them and
 * starts a coroutine that sends each request, waits until it reports a response, and then lets
 * CheckExitCondition pick the next scene and possibly drop the rest of the queue. Once the queue
 * is empty, the coroutine redirects to a saved dungeon if one exists and saves local game data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 로딩씬에서 데이터초기화.
/// </summary>
namespace Creatures
{
	
	public class RequestGameInfoProcessor : MonoBehaviour {
		
		#region Variable

		private Queue<RequestGameInfo> _requestGameInfoQueue = new Queue<RequestGameInfo>();
		public Queue<RequestGameInfo> requestGameInfoQueue{
			get {return _requestGameInfoQueue;}
		}
		
		private bool _isMyInfoEmpty = false;
		public bool isMyInfoEmpty{
			set {_isMyInfoEmpty = value;}
		}
		
		private bool _isReconnectArena = false;
		public bool isReconnectArena{
			get {return _isReconnectArena;}
			set {_isReconnectArena = value;}
		}
		
		private bool _isJoinGuild = false;
		public bool isJoinGuild{
			get {return _isJoinGuild;}
			set {_isJoinGuild = value;}
		}
		#endregion
		
		#region Property

		/// <summary>
		/// Becomes true as soon as the last request is dequeued, before its response arrives, and
		/// is also true before StartProcess has queued anything.
		/// </summary>
		public bool isCompleteProcess{
			get{return _requestGameInfoQueue.Count == 0 ? true : false;}
		}
		#endregion
		
		#region Function
		/// <param name="updateLoadingProgressFunc"> 게이지 올려주는 함수 일단 안씀</param>
		public void StartProcess(EventDelegate.Callback updateLoadingProgressFunc)
		{	
			// GET_MY_INFO goes first so that CheckExitCondition can still cancel every request
			// queued after it.
			_requestGameInfoQueue.Enqueue(new RequestGetMyInfo(this));
			_requestGameInfoQueue.Enqueue(new RequestCreatureList(this));
			_requestGameInfoQueue.Enqueue(new RequestItemList(this));
			_requestGameInfoQueue.Enqueue(new RequsetEventRegions(this));
			_requestGameInfoQueue.Enqueue(new RequsetNewMark(this));
			_requestGameInfoQueue.Enqueue(new RequestContentsOnOff(this));
			_requestGameInfoQueue.Enqueue(new RequestCreatureCollection(this));
			
			_requestGameInfoQueue.Enqueue(new RequestGetMyGuildInfo(this)); //길드 정보 가져오기
			
			//미니는 업적 데이터들이 하나에 묶여있으니 초기화 할때 여기서 가져옵니다.
			_requestGameInfoQueue.Enqueue(new RequestAttainmentPackage(this));
			//일단 다 가져온다.
			StartCoroutine(ProcessingCoroutine());
		}
		
		#endregion
		
		#region Coroutine
		private IEnumerator ProcessingCoroutine () {
			
			RequestGameInfo currentRequest = null;
			while (_requestGameInfoQueue.Count > 0) {
				currentRequest = _requestGameInfoQueue.Dequeue();
				currentRequest.Request();
				
				// Polls once per frame with no time limit, so progress depends on each request
				// eventually setting isReceived.
				while(!currentRequest.isReceived)
					yield return null;
				
				CheckExitCondition(currentRequest.command);
				
				//매프레임 순차적으로 요청을 보내도록 수정
				yield return null;
			}
			
			// 이어하기 데이터 체크
			if(GSingleton<StorageDungeon>.instance.IsHaveSaveData())
			{
				// Runs even after the queue was cleared and overrides any scene CheckExitCondition
				// chose, so saved dungeon data always decides the next scene.
				GSingleton<StorageDungeon>.instance.dungeonProcessorType = DungeonProcessorType.StoryDungeon;
				SceneChanger.nextScene = SceneList.Dungeon;
			}
			
			GSingleton<UserSaveGameData>.instance.Save();
			
			yield break;
		}
		#endregion
		public void CheckExitCondition(creatures.C2S_Command currnetcommand)
		{
			//셋팅해준 조건체크
			if(currnetcommand == creatures.C2S_Command.GET_MY_INFO)
			{
				// With empty player info, tutorial progress picks the scene: CreatureCreate done
				// goes to Contents, otherwise CombatBigboss done goes to Create, otherwise the
				// tutorial dungeon; the remaining requests are then skipped.
				if(_isMyInfoEmpty)
				{				
					if(GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.CreatureCreate))
					{
						SceneChanger.nextScene = SceneList.Contents;
						
						// 채팅 채널 변경
						NetSingleton<ChatNetHandler_Clone>.instance.ConnectServer(null);
					}
					else if(GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.CombatBigboss))
					{
						SceneChanger.nextScene = SceneList.Create;
						
					}
					else
					{
						GSingleton<StorageDungeon>.instance.dungeonProcessorType = DungeonProcessorType.TutorialDungeon;
						SceneChanger.nextScene = SceneList.Dungeon;
						StorageDungeon t_storageDungeon = GSingleton<StorageDungeon>.instance;
						// The region must be set first because the start dungeon, and then its
						// random area list, are derived from it in turn.
						t_storageDungeon.currentRegionNo = TableInitData.GetTutorialDefaultRegionNo(1);
						t_storageDungeon.currentDungeonNo = TableRegion.GetStartDungeonNo(GSingleton<StorageDungeon>.instance.currentRegionNo);
						t_storageDungeon.currentAreaList .Clear();
						t_storageDungeon.currentAreaList = TableDungeon.ComposeRandomArea(t_storageDungeon.currentDungeonNo);
							
					}
					
					_requestGameInfoQueue.Clear();
				}
				else if(SceneChanger.preScene == SceneList.Title && _isReconnectArena)
				{
					// A returning arena reconnect from the title screen also skips the rest of the
					// queue.
					_requestGameInfoQueue.Clear();
				}
			}
		}
	}
}
