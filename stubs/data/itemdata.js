{"id":1,"name":"12cm単装砲","type":[1,1,1,1],"armor":0,"fire":1,"torpedo":0,"bomb":0,"aac":1,"ass":0,"hit":0,"evasion":0,"seek":0,"range":1,"rarity":0,"dismantle":[0,1,1,0]}
{"id":2,"name":"12.7cm連装砲","type":[1,1,1,1],"armor":0,"fire":2,"torpedo":0,"bomb":0,"aac":2,"ass":0,"hit":0,"evasion":0,"seek":0,"range":1,"rarity":0,"dismantle":[0,1,2,0]}
{"id":3,"name":"14cm単装砲","type":[1,2,2,2],"armor":0,"fire":2,"torpedo":0,"bomb":0,"aac":0,"ass":0,"hit":1,"evasion":0,"seek":0,"range":2,"rarity":0,"dismantle":[0,2,1,0]}
{"id":5,"name":"61cm連装魚雷","type":[2,5,5,5],"armor":0,"fire":0,"torpedo":5,"bomb":0,"aac":0,"ass":0,"hit":0,"evasion":0,"seek":0,"range":1,"rarity":0,"dismantle":[1,1,1,0]}
{"id":6,"name":"61cm三連装魚雷","type":[2,5,5,5],"armor":0,"fire":0,"torpedo":8,"bomb":0,"aac":0,"ass":0,"hit":0,"evasion":0,"seek":0,"range":1,"rarity":1,"dismantle":[1,1,3,0]}
{"id":7,"name":"13号対空電探","type":[3,10,12,11],"armor":0,"fire":0,"torpedo":0,"bomb":0,"aac":2,"ass":0,"hit":1,"evasion":0,"seek":3,"range":0,"rarity":1,"dismantle":[0,0,10,10]}
