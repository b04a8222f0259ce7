{"data":"http://levels.example/pns/levels/2.zip"}
