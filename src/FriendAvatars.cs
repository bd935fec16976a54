/*
 * Places one avatar for each friend next to the level marker they reached, and centres avatars
 * that share a level side by side. It reads pipe-separated URL and level strings from
 * FaceController and pairs them by position. Each avatar gets its URL and list index, which
 * FriendAvatar uses to reuse cached sprites.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendAvatars : MonoBehaviour {
	public GameObject friendAvatarPrefab;
	public Transform levelsTransform;

	void Start() {
		FaceController.ChangeFriendLevels();

		string friendAvatarUrlsString = FaceController.GetFriendAvatarUrls();
		string friendLevelsString = FaceController.GetFriendLevels();

		// If either string is empty, no avatars are shown.
		if (friendAvatarUrlsString == string.Empty || friendLevelsString == string.Empty)
		{
			return;
		}

		List<string> friendAvatarUrls = CUtils.BuildListFromString<string>(friendAvatarUrlsString, '|');
		List<int> friendLevels = CUtils.BuildListFromString<int>(friendLevelsString, '|');

		int globalIndex = 0;

		// Counting friends per level first lets each group be centred on its marker; levels
		// outside 1 to 50 are ignored.
		int[] friendsTotalPerLevel = new int[50];
		foreach (int friendLevel in friendLevels)
		{
			if (friendLevel >= 1 && friendLevel <= 50)
			{
				++friendsTotalPerLevel[friendLevel - 1];
			}
		}

		int[] currentFriendIndexAtLevel = new int[50];

		foreach (string friendAvatarURL in friendAvatarUrls)
		{
			// When there are more URLs than levels, the extra URLs are dropped.
			if (globalIndex >= friendLevels.Count)
			{
				break;
			}

			int currentIndexLevel = friendLevels[globalIndex];
			if (currentIndexLevel >= 1 && currentIndexLevel <= 50)
			{
				//create gameobject
				Transform aLevel = levelsTransform.GetChild(currentIndexLevel - 1);

				GameObject go = Instantiate(friendAvatarPrefab);
				go.transform.SetParent(transform);
				// The x offset is 0.1 × (index − (count − 1) / 2). Three friends on one level give
				// −0.1, 0 and 0.1, and two friends give −0.05 and 0.05.
				go.transform.position = aLevel.position + new Vector3(0.1f * (-(friendsTotalPerLevel[currentIndexLevel - 1] - 1) / 2.0f + currentFriendIndexAtLevel[currentIndexLevel - 1]), 0);
				go.transform.localScale = Vector3.one;

				FriendAvatar friendAvatar = go.GetComponent<FriendAvatar>();
				friendAvatar.url = friendAvatarURL;
				friendAvatar.index = globalIndex;

				++currentFriendIndexAtLevel[currentIndexLevel - 1];
			}

			// This counter also advances for skipped levels, so the index always matches the URL's
			// position in the list.
			++globalIndex;
		}
	}
}
