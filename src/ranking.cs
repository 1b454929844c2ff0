/*
 * Keeps a persistent top-five leaderboard for each of 11 categories and 4 difficulty boards in
 * PlayerPrefs, under keys of the form "HS_<category>_<difficulty>_<slot>_<field>", and mirrors
 * every board into the rankings object. One board at a time is written into five scene rows. Start
 * loads all boards, and when postGameRanking is set it reads the finished match from the "Post
 * Game Info" object, picks the board and runs ComputarScore to insert each result before drawing.
 * ChangeCategoria and ChangeDificuldade switch the shown board, and ClearRank wipes one board.
 * Every method that writes PlayerPrefs reloads the in-memory copy afterwards, because the row
 * drawing reads only from rankings.
 */
using UnityEngine;
using TMPro;

/// <summary>
/// Needs five scene objects named "1 lugar" to "5 lugar", each with a TMP_Text on child 0 (name),
/// child 1 (score) and child 2 (time). Every redraw looks them up by name with GameObject.Find. Row
/// n shows slot n-1, and slot 0 is first place.
/// </summary>
public class ranking : MonoBehaviour{
    /// <summary>
    /// When true, Start treats the scene as the post-match screen and records the match results
    /// before showing the board.
    /// </summary>
    public bool postGameRanking;
    /// <summary>
    /// Category board 0..10, used both as the rankings.categorias index and as the category part of
    /// every PlayerPrefs key. Start and ChangeCategoria set it from a category name.
    /// </summary>
    public int indexCategoria;
    /// <summary>
    /// Difficulty board 0..3. Boards 0..2 come from dificuldade 1..3 of non-survival modes, and 3
    /// is the board shared by both survival modes, whose score column omits the rounds.
    /// </summary>
    public int indexDificuldade;
    /// <summary>
    /// In-memory copy of all boards, read as categorias[0..10].dificuldades[0..3].players[0..4].
    /// The loops below assume at least these sizes.
    /// </summary>
    public ClasseRankings rankings;
    /// <summary>
    /// Looked up by object name in Start when postGameRanking is set. It supplies categoria,
    /// dificuldade, modoDeJogo and playersResutados.
    /// </summary>
    public postGameInfo postGameInfo;
    /// <summary>
    /// Text shown on the category label. ChangeCategoria assigns it before the name is matched.
    /// </summary>
    public string categoriaEscolhida;
    /// <summary>
    /// Label text written by ChangeDificuldade. Start writes textoDificuldade directly and leaves
    /// this field as it was.
    /// </summary>
    public string dificuldadeEscolhida;
    public TMP_Text textoCategoria;
    public TMP_Text textoDificuldade;

    /// <summary>
    /// Loads every board, optionally records the finished match, then sets the category label, the
    /// difficulty label and the five rows for the selected board.
    /// </summary>
    private void Start(){
        // Loads all 220 slots (11 × 4 × 5). A missing key reads as an empty name, 0 score, 0
        // rounds and 0 time, so an unplayed board shows blank rows.
        for (int c = 0; c < 11; c++)
        {
            for (int d = 0; d < 4; d++)
            {
                for (int i = 0; i < 5; i++)
                {
                    rankings.categorias[c].dificuldades[d].players[i].nomePlayer = PlayerPrefs.GetString("HS_" + c + "_" + d + "_" + i + "_Nome", "");
                    rankings.categorias[c].dificuldades[d].players[i].pontuacaoPlayer = PlayerPrefs.GetInt("HS_" + c + "_" + d + "_" + i + "_Score", 0);
                    rankings.categorias[c].dificuldades[d].players[i].numeroRounds = PlayerPrefs.GetInt("HS_" + c + "_" + d + "_" + i + "_NumeroRounds", 0);
                    rankings.categorias[c].dificuldades[d].players[i].tempoPlayer = PlayerPrefs.GetFloat("HS_" + c + "_" + d + "_" + i + "_Tempo", 0.0f);
                }
            }
        }
        
        // Without postGameRanking, the serialized values of indexCategoria, indexDificuldade and
        // categoriaEscolhida choose the board.
        if (postGameRanking){
            postGameInfo = GameObject.Find("Post Game Info").GetComponent<postGameInfo>();

            // Category names must match exactly, accents included. A name not listed here leaves
            // indexCategoria at its previous value.
            switch (postGameInfo.categoria){
                case "Todas las Categorías":
                indexCategoria = 0;
                break;

                case "Animales":
                indexCategoria = 1;
                break;

                case "Frutas":
                indexCategoria = 2;
                break;

                case "Muebles y Electrodomésticos":
                indexCategoria = 3;
                break;

                case "Estados de Ánimo":
                indexCategoria = 4;
                break;

                case "Instrumentos Musicales":
                indexCategoria = 5;
                break;

                case "Profesiones":
                indexCategoria = 6;
                break;

                case "Lugares de la Ciudad":
                indexCategoria = 7;
                break;

                case "Útiles Escolares":
                indexCategoria = 8;
                break;

                case "Estaciones del Año":
                indexCategoria = 9;
                break;

                case "Deportes":
                indexCategoria = 10;
                break;
            }
            // Both survival modes go to board 3 whatever their dificuldade. For other modes, a
            // dificuldade outside 1..3 leaves indexDificuldade unchanged.
            if (postGameInfo.modoDeJogo != "Survival" && postGameInfo.modoDeJogo != "Survival Multi"){
              switch (postGameInfo.dificuldade){
                case 1:
                indexDificuldade = 0;
                break;

                case 2:
                indexDificuldade = 1;
                break;

                case 3:
                indexDificuldade = 2;
                break;
              }
            }
            else indexDificuldade = 3;

            categoriaEscolhida = postGameInfo.categoria;
            // Must run after both indexes are set, since its keys and comparisons use them. It
            // also redraws the rows, and Start draws them again below.
            ComputarScore();
        }
        
        textoCategoria.text = categoriaEscolhida;
        
        // Only this switch sets textoDificuldade in Start. An index outside 0..3 leaves both the
        // difficulty label and the rows untouched.
        switch(indexDificuldade){
          case 0:
            textoDificuldade.text = "Básico";

            for (int i = 0; i < 5; i++){
              GameObject.Find((i+1) + " lugar").transform.GetChild(0).GetComponent<TMP_Text>().text = rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].nomePlayer;
              // The score column shows points over rounds; 7 points in 10 rounds reads "7/10".
              GameObject.Find((i+1) + " lugar").transform.GetChild(1).GetComponent<TMP_Text>().text = rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].pontuacaoPlayer.ToString() + "/" + rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].numeroRounds.ToString();
              // Times up to 60 seconds show rounded whole seconds, so 45.6 reads "46s". Above
              // that, the cast truncates to whole seconds before dividing: 125.7 becomes 125,
              // which reads "2:05". A value of exactly 60 reads "60s".
              if(rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer <= 60)
                GameObject.Find((i+1) + " lugar").transform.GetChild(2).GetComponent<TMP_Text>().text = rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer.ToString("F0")+"s";
              else GameObject.Find((i+1) + " lugar").transform.GetChild(2).GetComponent<TMP_Text>().text = string.Format("{0}:{1:00}", (int)rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer/60, (int)rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer % 60);
            }
          break;

          case 1:
            textoDificuldade.text = "Intermedio";
            
            for (int i = 0; i < 5; i++){
              GameObject.Find((i+1) + " lugar").transform.GetChild(0).GetComponent<TMP_Text>().text = rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].nomePlayer;
              GameObject.Find((i+1) + " lugar").transform.GetChild(1).GetComponent<TMP_Text>().text = rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].pontuacaoPlayer.ToString() + "/" + rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].numeroRounds.ToString();
              if(rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer <= 60)
                GameObject.Find((i+1) + " lugar").transform.GetChild(2).GetComponent<TMP_Text>().text = rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer.ToString("F0")+"s";
              else GameObject.Find((i+1) + " lugar").transform.GetChild(2).GetComponent<TMP_Text>().text = string.Format("{0}:{1:00}", (int)rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer/60, (int)rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer % 60);
            }
          break;

          case 2:
            textoDificuldade.text = "Avanzado";

            for (int i = 0; i < 5; i++){
              GameObject.Find((i+1) + " lugar").transform.GetChild(0).GetComponent<TMP_Text>().text = rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].nomePlayer;
              GameObject.Find((i+1) + " lugar").transform.GetChild(1).GetComponent<TMP_Text>().text = rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].pontuacaoPlayer.ToString() + "/" + rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].numeroRounds.ToString();
              if(rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer <= 60)
                GameObject.Find((i+1) + " lugar").transform.GetChild(2).GetComponent<TMP_Text>().text = rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer.ToString("F0")+"s";
              else GameObject.Find((i+1) + " lugar").transform.GetChild(2).GetComponent<TMP_Text>().text = string.Format("{0}:{1:00}", (int)rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer/60, (int)rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer % 60);
            }
          break;

          case 3:
            textoDificuldade.text = "Progresivo";

            for (int i = 0; i < 5; i++){
              GameObject.Find((i+1) + " lugar").transform.GetChild(0).GetComponent<TMP_Text>().text = rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].nomePlayer;
              // The progressive board shows the score alone, with no rounds.
              GameObject.Find((i+1) + " lugar").transform.GetChild(1).GetComponent<TMP_Text>().text = rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].pontuacaoPlayer.ToString();
              if(rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer <= 60)
                GameObject.Find((i+1) + " lugar").transform.GetChild(2).GetComponent<TMP_Text>().text = rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer.ToString("F0")+"s";
              else GameObject.Find((i+1) + " lugar").transform.GetChild(2).GetComponent<TMP_Text>().text = string.Format("{0}:{1:00}", (int)rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer/60, (int)rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer % 60);
            }
          break;
        }
    }

    /// <summary>
    /// For each entry in playersResutados, walks the current board from slot 4 up to slot 0. Every
    /// slot the result beats receives the result in PlayerPrefs, and that slot's previous record
    /// moves one slot down. Comparisons read the in-memory rankings, while the record being moved
    /// down is read from PlayerPrefs. After each entry the whole board set is reloaded and the rows
    /// are redrawn.
    /// </summary>
    public void ComputarScore(){
        for (int j = 0; j < postGameInfo.playersResutados.Count; j++){
        string novoNome = postGameInfo.playersResutados[j].nomePlayer;
        int pontuacaoAtual = postGameInfo.playersResutados[j].pontuacaoPlayer;
        int numeroRoundsAtual = postGameInfo.playersResutados[j].numeroRounds;
        float tempoAtual = postGameInfo.playersResutados[j].tempoPlayer;
        
        string novoNomeTemp;
        int pontuacaoTemp;
        int numeroRoundsTemp;
        float tempoTemp;

        // i counts from the bottom, so slot 4-i is compared. Example on board [9,7,4,2,1] with a
        // new score of 5: i=0 writes 5 into slot 4. At i=1, slot 3 takes 5 and slot 4 gets 2. At
        // i=2, slot 2 takes 5 and slot 3 gets 4. Slots 1 and 0 are not beaten. The result is
        // [9,7,5,4,2], and the old 1 is dropped.
        for (int i = 0; i < 5; i++){
            if (pontuacaoAtual == rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[4-i].pontuacaoPlayer){
                Debug.Log("A pontuacao do jogador [" + pontuacaoAtual + "] foi igual ao recorde do antigo " + (5-i) + "º colocado [" + rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[4-i].pontuacaoPlayer  + "]");
                // A tie on score is broken by time. The new result wins when it is faster, or when
                // the stored time is 0, which is how an empty slot reads. So even a score of 0
                // fills empty slots.
                if(tempoAtual < rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[4-i].tempoPlayer || rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[4-i].tempoPlayer == 0){
                    Debug.Log("O tempo do jogador [" + tempoAtual + "] foi menor do que o recorde do antigo " + (5-i) + "º colocado [" + rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[4-i].tempoPlayer  + "]");
                    // Slot 4 is last place and has no slot below it, so its old record is
                    // overwritten and lost.
                    if(i == 0){
                        PlayerPrefs.SetString("HS_"+indexCategoria+"_"+indexDificuldade+"_"+(4-i)+"_Nome", novoNome);
                        PlayerPrefs.SetInt("HS_"+indexCategoria+"_"+indexDificuldade+"_"+(4-i)+"_Score", pontuacaoAtual);
                        PlayerPrefs.SetInt("HS_"+indexCategoria+"_"+indexDificuldade+"_"+(4-i)+"_NumeroRounds", numeroRoundsAtual);
                        PlayerPrefs.SetFloat("HS_"+indexCategoria+"_"+indexDificuldade+"_"+(4-i)+"_Tempo", tempoAtual);
                        Debug.Log("Setou "+ (5-i) + "º posicao do score para " + pontuacaoAtual + " / " + numeroRoundsAtual);
                    } else {
                        // Saves the record now in slot 4-i so it can move to slot 5-i. On a chain
                        // of wins, that lower slot holds the copy of the new result written by the
                        // previous step.
                        novoNomeTemp = PlayerPrefs.GetString("HS_"+indexCategoria+"_"+indexDificuldade+"_"+(4-i)+"_Nome", "");
                        pontuacaoTemp = PlayerPrefs.GetInt("HS_"+indexCategoria+"_"+indexDificuldade+"_"+(4-i)+"_Score", 0);
                        numeroRoundsTemp = PlayerPrefs.GetInt("HS_"+indexCategoria+"_"+indexDificuldade+"_"+(4-i)+"_NumeroRounds", 0);
                        tempoTemp = PlayerPrefs.GetFloat("HS_"+indexCategoria+"_"+indexDificuldade+"_"+(4-i)+"_Tempo", 0.0f);

                        PlayerPrefs.SetString("HS_"+indexCategoria+"_"+indexDificuldade+"_"+(4-i)+"_Nome", novoNome);
                        PlayerPrefs.SetString("HS_"+indexCategoria+"_"+indexDificuldade+"_"+(5-i)+"_Nome", novoNomeTemp);

                        PlayerPrefs.SetInt("HS_"+indexCategoria+"_"+indexDificuldade+"_"+(4-i)+"_Score", pontuacaoAtual);
                        PlayerPrefs.SetInt("HS_"+indexCategoria+"_"+indexDificuldade+"_"+(5-i)+"_Score", pontuacaoTemp);

                        PlayerPrefs.SetInt("HS_"+indexCategoria+"_"+indexDificuldade+"_"+(4-i)+"_NumeroRounds", numeroRoundsAtual);
                        PlayerPrefs.SetInt("HS_"+indexCategoria+"_"+indexDificuldade+"_"+(5-i)+"_NumeroRounds", numeroRoundsTemp);

                        PlayerPrefs.SetFloat("HS_"+indexCategoria+"_"+indexDificuldade+"_"+(4-i)+"_Tempo", tempoAtual);
                        PlayerPrefs.SetFloat("HS_"+indexCategoria+"_"+indexDificuldade+"_"+(5-i)+"_Tempo", tempoTemp);

                        Debug.Log("Setou "+ (5-i) + "º posicao do score para " + pontuacaoAtual + " / " + numeroRoundsAtual);
                    }
                }
            }
            // A strictly higher score always takes the slot, whatever the times.
            if (pontuacaoAtual > rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[4-i].pontuacaoPlayer){
                Debug.Log("A pontuacao do jogador [" + pontuacaoAtual + "] foi maior ao recorde do antigo " + (5-i) + "º colocado [" + rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[4-i].pontuacaoPlayer  + "]");
                // Same last-place overwrite as the tie branch: nothing is moved down from slot 4.
                if(i == 0){
                    PlayerPrefs.SetString("HS_"+indexCategoria+"_"+indexDificuldade+"_"+(4-i)+"_Nome", novoNome);
                    PlayerPrefs.SetInt("HS_"+indexCategoria+"_"+indexDificuldade+"_"+(4-i)+"_Score", pontuacaoAtual);
                    PlayerPrefs.SetInt("HS_"+indexCategoria+"_"+indexDificuldade+"_"+(4-i)+"_NumeroRounds", numeroRoundsAtual);
                    PlayerPrefs.SetFloat("HS_"+indexCategoria+"_"+indexDificuldade+"_"+(4-i)+"_Tempo", tempoAtual);
                    Debug.Log("Setou "+ (5-i) + "º posicao do score para " + pontuacaoAtual + " / " + numeroRoundsAtual);
                } else {
                    // Same move-down as the tie branch: the old record of slot 4-i goes to slot
                    // 5-i.
                    novoNomeTemp = PlayerPrefs.GetString("HS_"+indexCategoria+"_"+indexDificuldade+"_"+(4-i)+"_Nome", "");
                    pontuacaoTemp = PlayerPrefs.GetInt("HS_"+indexCategoria+"_"+indexDificuldade+"_"+(4-i)+"_Score", 0);
                    numeroRoundsTemp = PlayerPrefs.GetInt("HS_"+indexCategoria+"_"+indexDificuldade+"_"+(4-i)+"_NumeroRounds", 0);
                    tempoTemp = PlayerPrefs.GetFloat("HS_"+indexCategoria+"_"+indexDificuldade+"_"+(4-i)+"_Tempo", 0.0f);

                    PlayerPrefs.SetString("HS_"+indexCategoria+"_"+indexDificuldade+"_"+(4-i)+"_Nome", novoNome);
                    PlayerPrefs.SetString("HS_"+indexCategoria+"_"+indexDificuldade+"_"+(5-i)+"_Nome", novoNomeTemp);

                    PlayerPrefs.SetInt("HS_"+indexCategoria+"_"+indexDificuldade+"_"+(4-i)+"_Score", pontuacaoAtual);
                    PlayerPrefs.SetInt("HS_"+indexCategoria+"_"+indexDificuldade+"_"+(5-i)+"_Score", pontuacaoTemp);

                    PlayerPrefs.SetInt("HS_"+indexCategoria+"_"+indexDificuldade+"_"+(4-i)+"_NumeroRounds", numeroRoundsAtual);
                    PlayerPrefs.SetInt("HS_"+indexCategoria+"_"+indexDificuldade+"_"+(5-i)+"_NumeroRounds", numeroRoundsTemp);

                    PlayerPrefs.SetFloat("HS_"+indexCategoria+"_"+indexDificuldade+"_"+(4-i)+"_Tempo", tempoAtual);
                    PlayerPrefs.SetFloat("HS_"+indexCategoria+"_"+indexDificuldade+"_"+(5-i)+"_Tempo", tempoTemp);

                    Debug.Log("Setou "+ (5-i) + "º posicao do score para " + pontuacaoAtual + " / " + numeroRoundsAtual);
                }
            }
        }
        // Reloads the whole board set inside the per-player loop. The next entry in
        // playersResutados is therefore compared against a board that already includes this one.
        for (int c = 0; c < 11; c++){
            for (int d = 0; d < 4; d++){
                for (int i = 0; i < 5; i++){
                    rankings.categorias[c].dificuldades[d].players[i].nomePlayer = PlayerPrefs.GetString("HS_" + c + "_" + d + "_" + i + "_Nome", "");
                    rankings.categorias[c].dificuldades[d].players[i].pontuacaoPlayer = PlayerPrefs.GetInt("HS_" + c + "_" + d + "_" + i + "_Score", 0);
                    rankings.categorias[c].dificuldades[d].players[i].numeroRounds = PlayerPrefs.GetInt("HS_" + c + "_" + d + "_" + i + "_NumeroRounds", 0);
                    rankings.categorias[c].dificuldades[d].players[i].tempoPlayer = PlayerPrefs.GetFloat("HS_" + c + "_" + d + "_" + i + "_Tempo", 0.0f);
                }
            }
        }
     // Redraws the five rows after each player, so the screen ends on the board as it stands after
     // the last result. Board 3 shows the score alone, and the other boards show score/rounds.
     int x = indexDificuldade; 
        switch (x){
            case 3: // dificuldade progressiva
                   for (int i = 0; i < 5; i++){
              GameObject.Find((i+1) + " lugar").transform.GetChild(0).GetComponent<TMP_Text>().text = rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].nomePlayer;
              GameObject.Find((i+1) + " lugar").transform.GetChild(1).GetComponent<TMP_Text>().text = rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].pontuacaoPlayer.ToString();
              if(rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer <= 60)
                GameObject.Find((i+1) + " lugar").transform.GetChild(2).GetComponent<TMP_Text>().text = rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer.ToString("F0")+"s";
              else GameObject.Find((i+1) + " lugar").transform.GetChild(2).GetComponent<TMP_Text>().text = string.Format("{0}:{1:00}", (int)rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer/60, (int)rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer % 60);
            }
                break;

                default:

                    for (int i = 0; i < 5; i++){
              GameObject.Find((i+1) + " lugar").transform.GetChild(0).GetComponent<TMP_Text>().text = rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].nomePlayer;
              GameObject.Find((i+1) + " lugar").transform.GetChild(1).GetComponent<TMP_Text>().text = rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].pontuacaoPlayer.ToString() + "/" + rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].numeroRounds.ToString();
              if(rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer <= 60)
                GameObject.Find((i+1) + " lugar").transform.GetChild(2).GetComponent<TMP_Text>().text = rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer.ToString("F0")+"s";
              else GameObject.Find((i+1) + " lugar").transform.GetChild(2).GetComponent<TMP_Text>().text = string.Format("{0}:{1:00}", (int)rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer/60, (int)rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer % 60);
            }

                break;

            }
    // Logged once per processed entry of playersResutados.
    Debug.Log("end");
        }
    }

    /// <summary>
    /// Erases only the board selected by indexCategoria and indexDificuldade. Its 20 deleted keys
    /// read back as defaults, so the rows then show an empty name, "0" or "0/0", and "0s".
    /// </summary>
    public void ClearRank(){
        for (int i = 0; i < 5; i++){
            PlayerPrefs.DeleteKey("HS_"+indexCategoria+"_"+indexDificuldade+"_"+i+"_Nome");
            PlayerPrefs.DeleteKey("HS_"+indexCategoria+"_"+indexDificuldade+"_"+i+"_Score");
            PlayerPrefs.DeleteKey("HS_"+indexCategoria+"_"+indexDificuldade+"_"+i+"_NumeroRounds");
            PlayerPrefs.DeleteKey("HS_"+indexCategoria+"_"+indexDificuldade+"_"+i+"_Tempo");
        }

        // Reload is needed because the rows are drawn from rankings, not from PlayerPrefs.
        for (int c = 0; c < 11; c++){
            for (int d = 0; d < 4; d++){
                for (int i = 0; i < 5; i++){
                    rankings.categorias[c].dificuldades[d].players[i].nomePlayer = PlayerPrefs.GetString("HS_" + c + "_" + d + "_" + i + "_Nome", "");
                    rankings.categorias[c].dificuldades[d].players[i].pontuacaoPlayer = PlayerPrefs.GetInt("HS_" + c + "_" + d + "_" + i + "_Score", 0);
                    rankings.categorias[c].dificuldades[d].players[i].numeroRounds = PlayerPrefs.GetInt("HS_" + c + "_" + d + "_" + i + "_NumeroRounds", 0);
                    rankings.categorias[c].dificuldades[d].players[i].tempoPlayer = PlayerPrefs.GetFloat("HS_" + c + "_" + d + "_" + i + "_Tempo", 0.0f);
                }
            }
        }

        // Board 3 shows the score alone; every other index shows score/rounds.
        switch (indexDificuldade){
            case 3: // dificuldade progressiva
                   for (int i = 0; i < 5; i++){
              GameObject.Find((i+1) + " lugar").transform.GetChild(0).GetComponent<TMP_Text>().text = rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].nomePlayer;
              GameObject.Find((i+1) + " lugar").transform.GetChild(1).GetComponent<TMP_Text>().text = rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].pontuacaoPlayer.ToString();
              if(rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer <= 60)
                GameObject.Find((i+1) + " lugar").transform.GetChild(2).GetComponent<TMP_Text>().text = rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer.ToString("F0")+"s";
              else GameObject.Find((i+1) + " lugar").transform.GetChild(2).GetComponent<TMP_Text>().text = string.Format("{0}:{1:00}", (int)rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer/60, (int)rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer % 60);
            }
                break;

                default:
                    for (int i = 0; i < 5; i++){
              GameObject.Find((i+1) + " lugar").transform.GetChild(0).GetComponent<TMP_Text>().text = rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].nomePlayer;
              GameObject.Find((i+1) + " lugar").transform.GetChild(1).GetComponent<TMP_Text>().text = rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].pontuacaoPlayer.ToString() + "/" + rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].numeroRounds.ToString();
              if(rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer <= 60)
                GameObject.Find((i+1) + " lugar").transform.GetChild(2).GetComponent<TMP_Text>().text = rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer.ToString("F0")+"s";
              else GameObject.Find((i+1) + " lugar").transform.GetChild(2).GetComponent<TMP_Text>().text = string.Format("{0}:{1:00}", (int)rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer/60, (int)rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer % 60);
            }
                break;

            }
    }

    /// <summary>
    /// The label takes cat before the name is matched. An unknown name therefore shows on the label
    /// while the index and rows stay on the previous category. Nothing is read from PlayerPrefs
    /// here; the rows come from the already-loaded rankings.
    /// </summary>
    public void ChangeCategoria(string cat){
        categoriaEscolhida = cat;
        textoCategoria.text = categoriaEscolhida;
        switch (cat){
                case "Todas las Categorías":
                indexCategoria = 0;
                break;

                case "Animales":
                indexCategoria = 1;
                break;

                case "Frutas":
                indexCategoria = 2;
                break;

                case "Muebles y Electrodomésticos":
                indexCategoria = 3;
                break;

                case "Estados de Ánimo":
                indexCategoria = 4;
                break;

                case "Instrumentos Musicales":
                indexCategoria = 5;
                break;

                case "Profesiones":
                indexCategoria = 6;
                break;

                case "Lugares de la Ciudad":
                indexCategoria = 7;
                break;

                case "Útiles Escolares":
                indexCategoria = 8;
                break;

                case "Estaciones del Año":
                indexCategoria = 9;
                break;

                case "Deportes":
                indexCategoria = 10;
                break;
        }

        // Redraws from the in-memory rankings. Board 3 shows the score alone, and the others show
        // score/rounds.
        switch (indexDificuldade){
            case 3: // dificuldade progressiva
                   for (int i = 0; i < 5; i++){
              GameObject.Find((i+1) + " lugar").transform.GetChild(0).GetComponent<TMP_Text>().text = rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].nomePlayer;
              GameObject.Find((i+1) + " lugar").transform.GetChild(1).GetComponent<TMP_Text>().text = rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].pontuacaoPlayer.ToString();
              if(rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer <= 60)
                GameObject.Find((i+1) + " lugar").transform.GetChild(2).GetComponent<TMP_Text>().text = rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer.ToString("F0")+"s";
              else GameObject.Find((i+1) + " lugar").transform.GetChild(2).GetComponent<TMP_Text>().text = string.Format("{0}:{1:00}", (int)rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer/60, (int)rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer % 60);
            }
                break;

                default:
                    for (int i = 0; i < 5; i++){
              GameObject.Find((i+1) + " lugar").transform.GetChild(0).GetComponent<TMP_Text>().text = rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].nomePlayer;
              GameObject.Find((i+1) + " lugar").transform.GetChild(1).GetComponent<TMP_Text>().text = rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].pontuacaoPlayer.ToString() + "/" + rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].numeroRounds.ToString();
              if(rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer <= 60)
                GameObject.Find((i+1) + " lugar").transform.GetChild(2).GetComponent<TMP_Text>().text = rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer.ToString("F0")+"s";
              else GameObject.Find((i+1) + " lugar").transform.GetChild(2).GetComponent<TMP_Text>().text = string.Format("{0}:{1:00}", (int)rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer/60, (int)rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer % 60);
            }
                break;

            }
    }

    /// <summary>
    /// Takes a one-based value 1..4 and stores it as the zero-based index 0..3; 4 selects the
    /// progressive board. Any other value keeps the previous index and rewrites the label with the
    /// previous dificuldadeEscolhida.
    /// </summary>
    public void ChangeDificuldade(int dif){
        switch(dif){
          case 1:
            indexDificuldade = 0;
            dificuldadeEscolhida = "Básico";
          break;

          case 2:
            indexDificuldade = 1;
            dificuldadeEscolhida = "Intermedio";
          break;

          case 3:
            indexDificuldade = 2;
            dificuldadeEscolhida = "Avanzado";
          break;

          case 4:
            indexDificuldade = 3;
            dificuldadeEscolhida = "Progresivo";
          break;
        }
        
        // The label comes from dificuldadeEscolhida, which only this method assigns.
        textoDificuldade.text = dificuldadeEscolhida;

        // Draws the newly selected board from the in-memory rankings without rereading
        // PlayerPrefs.
        switch (indexDificuldade){
            case 3: // dificuldade progressiva
                   for (int i = 0; i < 5; i++){
              GameObject.Find((i+1) + " lugar").transform.GetChild(0).GetComponent<TMP_Text>().text = rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].nomePlayer;
              GameObject.Find((i+1) + " lugar").transform.GetChild(1).GetComponent<TMP_Text>().text = rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].pontuacaoPlayer.ToString();
              if(rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer <= 60)
                GameObject.Find((i+1) + " lugar").transform.GetChild(2).GetComponent<TMP_Text>().text = rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer.ToString("F0")+"s";
              else GameObject.Find((i+1) + " lugar").transform.GetChild(2).GetComponent<TMP_Text>().text = string.Format("{0}:{1:00}", (int)rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer/60, (int)rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer % 60);
            }
                break;

                default:
                    for (int i = 0; i < 5; i++){
              GameObject.Find((i+1) + " lugar").transform.GetChild(0).GetComponent<TMP_Text>().text = rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].nomePlayer;
              GameObject.Find((i+1) + " lugar").transform.GetChild(1).GetComponent<TMP_Text>().text = rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].pontuacaoPlayer.ToString() + "/" + rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].numeroRounds.ToString();
              if(rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer <= 60)
                GameObject.Find((i+1) + " lugar").transform.GetChild(2).GetComponent<TMP_Text>().text = rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer.ToString("F0")+"s";
              else GameObject.Find((i+1) + " lugar").transform.GetChild(2).GetComponent<TMP_Text>().text = string.Format("{0}:{1:00}", (int)rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer/60, (int)rankings.categorias[indexCategoria].dificuldades[indexDificuldade].players[i].tempoPlayer % 60);
            }
                break;

            }
    }
}
