{"gold_small":"0.99","gold_medium":"4.99","gold_large":"9.99"}
