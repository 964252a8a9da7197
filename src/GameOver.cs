/*
 * Runs the game-over screen. It commits the session coins, submits the score, and animates the
 * score counting up over about 50 frames. It then stores the top three scores and the best score,
 * sends an analytics event when allowed, and notifies the session and social managers. The action
 * buttons stay hidden until all of this finishes, with an extra second of delay when an
 * interstitial was shown. The connect and leaderboard buttons switch on the social login state.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Elreno.Adrotator;

using System.Collections.Generic;

public class GameOver : MonoBehaviour {

    public Text Score;
    public Text BestScore;
    public GameObject NewBest;
    public Text Coins;
    public GameObject ConnectButton;
    public GameObject LearboardsButton;

    public GameObject[] GameOverButtons;





    private void Start(){





        if(SocialManager.current.IsLoggedIn()){
            ConnectButton.SetActive(false);
            LearboardsButton.SetActive(true);
        }
        else{
            ConnectButton.SetActive(true);
            LearboardsButton.SetActive(false);
        }


        Score.text="0";
        Coins.text = string.Empty;
        BestScore.text = "Best: " + SessionManager.current.BestScore.ToString();
        NewBest.SetActive(false);
        for (int i = 0 ; i <GameOverButtons.Length;i++){
            GameOverButtons[i].SetActive(false);
        }

        // The buttons were just hidden, and CountScore shows them again only at its end.
        StartCoroutine(CountScore());
    }



    private IEnumerator CountScore(){
        int _currentScore = Mathf.FloorToInt(SessionManager.current.GameScore);
        Leaderboards.current.SubmitLeaderBoardScore(_currentScore);

        // Adds the session coins to the stored total once, before any frame yields.
        SessionManager.current.Coins+=SessionManager.current.SessionCoins;
        Coins.text = "x " + SessionManager.current.SessionCoins.ToString();


        yield return null;
        


        int _bestScore = SessionManager.current.BestScore;

        float _score = 0;
        float _steps = 50;

        // With no previous best, the current score serves as the baseline, so the live label is
        // not rewritten during the count.
        if (_bestScore == 0) {
            _bestScore = _currentScore;
        }


        // Runs below 50 points use one step per point, with at least one step, so a score of 20
        // rises by 1 per frame and a score of 0 uses one step of 0.
        if(_steps > _currentScore){
            _steps = Mathf.Clamp(_currentScore, 1, _steps);
        }

        float additions = _currentScore / _steps;

        SoundManager.current.PlayScore(true);

        // The loop runs steps + 1 frames; the clamp keeps the shown value from passing the final
        // score. A score of 1000 rises by 20 over 51 frames.
        for(int i = 0 ; i <= _steps;i++){
            
            _score = Mathf.Clamp(_score + additions , 0 , _currentScore);
            Score.text = Mathf.FloorToInt(_score).ToString();

            if(_score > _bestScore){
                BestScore.text = "Best: " +  Mathf.FloorToInt(_score).ToString();
            }


            yield return null;
        }






        _score = _currentScore;



        // Sorting ascending and then reversing ranks the three stored scores and the new one in
        // descending order, and the lowest is dropped. For example, 500, 300 and 100 with a new
        // 400 become 500, 400 and 300.
        int[] scores= {SessionManager.current.Score1 , SessionManager.current.Score2 , SessionManager.current.Score3 , _currentScore};
        System.Array.Sort(scores);
        System.Array.Reverse(scores);

        SessionManager.current.Score1=scores[0];
        SessionManager.current.Score2=scores[1];
        SessionManager.current.Score3=scores[2];

        if(SessionManager.current.BestScore < _currentScore){
            SessionManager.current.BestScore=_currentScore;
            NewBest.SetActive(true);
        }

        Score.text = Mathf.FloorToInt(_score).ToString();
        BestScore.text = "Best: " + SessionManager.current.BestScore.ToString();

        // Also flags a new best when the score beat the baseline used during the count.
        if(_currentScore > _bestScore && !NewBest.activeSelf){
            NewBest.SetActive(true);
        }

        SoundManager.current.PlayScore(false);


        if(MyAdRotator.current.AllowAnalytics){
            UnityEngine.Analytics.Analytics.CustomEvent("gameOver",new Dictionary<string, object>{
                { "score", _currentScore },
                { "coins", SessionManager.current.SessionCoins},
                { "killedby", Rhinbo.current.KilledByCollider},
                { "distance", Rhinbo.current.Distance},
                { "location", GameManager.current.GetCurrentTrack()+"-"+GameManager.current.GetCurrentLevel()},
                { "speed", Rhinbo.current.speed},
                { "saveme", SaveMe.Attempts},
            });
        }

        SessionManager.current.OnGameOver();
        SocialManager.current.OnGameOver();

        // A one-second wait is added only when an interstitial was reported as shown, before the
        // buttons appear.
        if(MyAdRotator.current.ShowInterstitials(false)){
            yield return new WaitForSeconds(1);
        }

        for (int i = 0 ; i <GameOverButtons.Length;i++){
            GameOverButtons[i].SetActive(true);
        }


        yield return null;
    }



    public void Connect(){
        // The callback ignores its result argument and re-reads the login state to choose which
        // button to show.
        SocialManager.current.Login(delegate(bool result){

            if(SocialManager.current.IsLoggedIn()){
                ConnectButton.SetActive(false);
                LearboardsButton.SetActive(true);
            }
            else{
                LearboardsButton.SetActive(false);
                ConnectButton.SetActive(true);
            }
        });

    }








}
